using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[AddComponentMenu("FPS system/Weapon System/Bullet Controller")]
public class Bullet : MonoBehaviour
{
    public int Knife;									// Does this bullet simulate a knife?
    public int speed = 500;								// Speed of bullet
    public float life = 3;								// Life of bullet before it is destroyed
    public int damage = 20;								// Damage it will cause on the target
    public int impactForce = 10;						// The force of bullets for physic simulation
    public bool impactHoles = true;						// For holes (debris for each surface)
    public bool doDamage;								// To do Damage to a target
    public List<GameObject> impactObjects;				// A list for impact debris, matched by name against the tag of the surface we hit
	private	Vector3	velocity;							// Velocity of the bullet
	private	Vector3	newPos;								// Position the bullet moves to this frame
	private	Vector3	oldPos;								// Position the bullet was at last frame
	private	bool	hasHit;								// Has the bullet hit something?
	
	// SPRAY BULLET AT START IN DIRECTION BULLET IS POINTING
	public virtual void Start () 
	{
		newPos = transform.position;					// grab original position of bullet
		oldPos = newPos;								// pass the old position of the bullet into "oldPos"
		// Units per second; at 60 fps a speed of 500 moves about 8.3 units per frame.
		velocity = speed * transform.forward;			// velocity along the direction the bullet is pointing
		Destroy(gameObject, life);						// Destroy own bullet on its own time				
	}	

	// MOVE BULLET
	public virtual void Update () 
	{
		if(hasHit) { return; }								// once hit, the bullet no longer moves
		
		newPos += (velocity * Time.deltaTime);				// advance by this frame's movement
		Vector3	path = (newPos - oldPos);					// Vector ray calculation
		float pathMag = path.magnitude;						// length of the path travelled this frame
		if(pathMag > 0)										// only cast when the bullet has actually moved
		{
			RaycastHit hit = new RaycastHit();				// new "hit" information per frame update aka Way to store things that we hit
			if(Physics.Raycast(oldPos, path, out hit, pathMag))		// cast from "oldPos" along "path" for the distance "pathMag"; "hit" contains the bullet hit information
			{
				newPos = hit.point;							// Where "newPos" is the shot, that "hit" is what we want to interact with, "newPos" is our new position
				hasHit = true;								// We've hit something
				// Turns the decal's up axis to face out of the surface.
				Quaternion rot = Quaternion.FromToRotation(Vector3.up, hit.normal);		//2 points (orientation of decals), rotation of HOLES (or impact objects)
				
				
				if(hit.rigidbody){hit.rigidbody.AddForce(transform.forward * impactForce, ForceMode.Impulse);} // if we hit a rigidbody, then apply a force
				
				
				if(Knife == 1) // if its a knife
				{
					if(hit.transform.tag == "Metal")
					{
						// Knife marks go by index, not name: impactObjects needs at least two
						// entries, and surfaces tagged other than Metal or Body get no mark.
						Instantiate(impactObjects[0],hit.point,rot); // will instantiate the first knife hole at 0
					}
					if(hit.transform.tag == "Body")
					{
						Instantiate(impactObjects[1],hit.point,rot); // will instantiate the second knife hole at 1
					}
				}
				
				
				else if(impactHoles == true)// if its a normal bullet
				{
					for (int i = 0; i < impactObjects.Count; i ++) // iterate through impact objects
					{
						// Every entry whose name equals the tag is spawned, so duplicate names
						// give several decals.
						if(hit.transform.tag == impactObjects[i].name)
						{
							Instantiate(impactObjects[i], hit.point, rot); // create bullet holes if impactHoles == true
						}
					}					// look at the tag of what we hit is same as name of impactObject
				}
				// Player-tagged objects are never damaged, even with doDamage on.
				if(hit.transform.tag != "Player")
				{
					if(doDamage)  // SENDS IT UP THE DAMAGE HIERARCHY
					{
					hit.transform.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver); // apply bullet damage if the bullet impacts something and doDamage==true
					}
				}
				// Whichever timer runs out first, this one or the one set in Start, removes the
				// bullet; until then it stays at the hit point.
				Destroy(gameObject, 1);						// Destroy this bullet on own time
			}
		}
		
		// Taken before the move, so the next ray starts one step behind and spans the last two
		// steps, overlapping the previous cast.
		oldPos = transform.position;						// oldPos is updated to be equal to the position (used to calculate path) then we move the bullet forward per frame aka bullet movement
		transform.position = newPos;						// Newpos is our current position, setting the visual pos of bullet to "newpos" bullet movement
	}
}
