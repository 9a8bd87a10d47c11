using UnityEngine;
using System.Collections.Generic;

/*
Script that controls the bullet behaviour: movement and collisions.
*/

[System.Serializable]
 [AddComponentMenu ("FPS system/Weapon System/Bullet Controller")]
public class rocketfrombullet : MonoBehaviour {
	public int Knife;
	// Set speed high so that it is not visible when testing in slowmo :)
	public int speed = 500;
    // Destroy bullet clone after x seconds
	public float life = 3.0f;
    // Damage information that we can send to our health script (if exists)
	public int damage = 20; 
    // Impact force to apply from the bullet to the object we hit (if its a physic object)	
	public int impactForce = 10; 
	public bool impactHoles = true;
	public bool doDamage = false;
    // Prefabs for different impact sfx and vfx
	public List<GameObject> impactObjects = new List<GameObject>(); 
	
	//used interanlly
	Vector3 velocity;
	Vector3 newPos;
	Vector3 oldPos;
	bool hasHit;
	 
	 
    // Use this for initialization
	public void Start () {
        // Used for snap movements (world position)
		newPos = transform.position;
		oldPos = newPos;
        // Set bullet forward velocity ("speed")
		velocity = speed *(transform.forward);
        // Destroy bullet clone after life time (can be send from spawning object aswell)
		Destroy(this.gameObject, life);
	}
	
    // Update is called once per frame
	public void Update () {
		// After a hit the bullet stays frozen at the hit point until it is destroyed, so it never
		// moves past the surface.
		if (hasHit) return;
		// The path is accumulated apart from transform; at speed 500 and a 0.02 s frame this is 10
		// units, and the whole segment is raycast below.
		newPos = newPos + velocity * Time.deltaTime;
		Vector3 direction = newPos - oldPos;
		float distance = direction.magnitude;
		
		// A zero-length step, such as a frame with zero deltaTime, skips the raycast.
		if (distance > 0) 
		{
           // Check if we hit anything directly between

           RaycastHit hit = new RaycastHit();
			
			// Only the first collider along this frame's segment counts as the hit.
			if (Physics.Raycast(oldPos, direction, out hit, distance)) {

				// Snap to the hit point so the bullet ends on the surface, not beyond it.
				newPos = hit.point;
				hasHit = true;
				// Turns the effect prefab's up axis onto the surface normal.
				Quaternion rot = Quaternion.FromToRotation(Vector3.up, hit.normal);
    
               // Physics interaction
				if (hit.rigidbody) hit.rigidbody.AddForce(transform.forward*impactForce, ForceMode.Impulse);

                // Spawn impact effect at the hit point, aligned to the surface normal
				 Instantiate(impactObjects[0], hit.point, rot);

               // Kill bullet
				 Destroy(this.gameObject);
        
           // Health damage, Add your own custom message or script here
			if(hit.transform.tag!="Player")	if (doDamage) hit.transform.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
            
                // Remove bullet after impact
				Destroy(this.gameObject,1);

			}

		}
        // Record our old position
		oldPos = transform.position;
        // Move bullet forward
		transform.position = newPos;
	}
}
