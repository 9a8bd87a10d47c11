// Plays the engine's part: builds a scene with every script and runs two seconds of frames.
using System;
using System.Linq;
using UnityEngine;

static GameObject Place(string name, float x, float z)
{
	GameObject gameObject = new GameObject(name);
	gameObject.transform.position = new Vector3(x, 0, z);
	return gameObject;
}

static GameObject Target(string name, float x)
{
	// Set 25 units along z at its shooter's x, so the bullet at x 0 and the rocket at x 5 each hit
	// their own target.
	GameObject target = Place(name, x, 25);
	target.tag = "Metal";
	target.AddComponent<SphereCollider>().radius = 1;
	target.AddComponent<Rigidbody>();
	target.AddComponent<Health>();
	return target;
}

// Every new GameObject joins Engine.objects, so these templates are taken out or the Metal and
// Blast listing below would show them too.
GameObject mark = new GameObject("Metal"), blast = new GameObject("Blast");
Engine.objects.RemoveAll(o => o == mark || o == blast); // prefabs are not in the scene

GameObject bulletTarget = Target("BulletTarget", 0), rocketTarget = Target("RocketTarget", 5);
Bullet bullet = Place("Bullet", 0, 0).AddComponent<Bullet>();
bullet.doDamage = true;
// The bullet's list is replaced, while the rocket's existing list is added to.
bullet.impactObjects = new() { mark };
rocketfrombullet rocket = Place("Rocket", 5, 0).AddComponent<rocketfrombullet>();
rocket.doDamage = true;
rocket.impactObjects.Add(blast);

GameObject body = new GameObject("Body");
// The skin follows the team in the root's name, so Team2Skin is expected.
body.transform.parent = new GameObject("Soldier_team2").transform;
body.AddComponent<Renderer>();
changeplayerskin skin = body.AddComponent<changeplayerskin>();
skin.mat1 = new Material { name = "Team1Skin" };
skin.mat2 = new Material { name = "Team2Skin" };

AudioSource radio = new GameObject("Radio").AddComponent<AudioSource>();
radio.gameObject.AddComponent<MuteSound>();

// 100 frames of 0.02 make two seconds, and M is down only in frame 10, which is one press.
for (int frame = 0; frame < 100; frame++)
	Engine.Step(0.02f, frame == 10 ? new[] { KeyCode.M } : new KeyCode[0]);

Console.WriteLine($"Bullet stopped at {bullet.transform.position}, rocket at {rocket.transform.position}");
foreach (GameObject spawned in Engine.objects.Where(o => o.name == "Metal" || o.name == "Blast"))
	Console.WriteLine($"Mark {spawned.name} at {spawned.transform.position}, up {spawned.transform.rotation * Vector3.up}");
// Each velocity is only the push from the hit, since the Rigidbody stub never moves or slows a
// body.
Console.WriteLine($"Velocity given: {bulletTarget.GetComponent<Rigidbody>().velocity} and {rocketTarget.GetComponent<Rigidbody>().velocity}");
Console.WriteLine($"Skin: {body.GetComponent<Renderer>().material.name}, muted: {radio.mute}");
Console.WriteLine($"Bullet gone: {!Engine.objects.Contains(bullet.gameObject)}, rocket gone: {!Engine.objects.Contains(rocket.gameObject)}");

class Health : MonoBehaviour
{
	void ApplyDamage(int damage) => Console.WriteLine($"{name} received {damage} damage");
}
