/*
 * Builds a fresh scene for each test, plays it through Engine.Step and checks where shots stop,
 * which impact marks appear, the push and damage a target takes, when shots leave the scene, which
 * skin a body gets and how M toggles mute. Prefab makes mark templates kept out of the scene,
 * Shoot hands them to a bullet, and Marks finds their placed copies by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Health : MonoBehaviour
{
	public int taken;
	void ApplyDamage(int damage) => taken += damage;
}

// Each test builds a fresh scene and plays it through Engine.Step.
public class ScriptTests
{
	readonly List<GameObject> prefabs = new List<GameObject>();

	/// <summary>
	/// Each test gets a new instance, so the static scene starts empty; these shared statics are
	/// also why parallel runs are disabled.
	/// </summary>
	public ScriptTests() => Engine.objects.Clear();

	GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		// Kept out of the scene, so only the placed copies are stepped and counted by Marks.
		Engine.objects.Remove(prefab);
		prefabs.Add(prefab);
		return prefab;
	}

	string[] Marks() => Engine.objects.Where(o => prefabs.Any(p => p.name == o.name)).Select(o => o.name).ToArray();

	// A sphere 25 units ahead of the shot, under a root that holds its Health; hit in the third frame.
	static GameObject Target(string tag)
	{
		GameObject root = new GameObject("Root"), target = new GameObject("Target") { tag = tag };
		target.transform.parent = root.transform;
		target.transform.position = new Vector3(0, 0, 25);
		target.AddComponent<SphereCollider>().radius = 1;
		target.AddComponent<Rigidbody>().mass = 2;
		root.AddComponent<Health>();
		return target;
	}

	/// <summary>
	/// Health sits on the root, so the damage must travel up the parent chain to be counted.
	/// </summary>
	static int Damage(GameObject target) => target.transform.root.GetComponent<Health>().taken;
	static float Push(GameObject target) => target.GetComponent<Rigidbody>().velocity.z;

	Bullet Shoot(params string[] marks)
	{
		Bullet bullet = new GameObject("Bullet").AddComponent<Bullet>();
		bullet.impactObjects = marks.Select(Prefab).ToList();
		return bullet;
	}

	/// <summary>
	/// Keys stay down for every frame of the run, so Run(1, KeyCode.M) is one press.
	/// </summary>
	static void Run(int frames, params KeyCode[] keys)
	{
		for (int i = 0; i < frames; i++) Engine.Step(0.02f, keys);
	}

	[Fact]
	public void BulletStopsOnTheSurfaceMarksPushesDamagesAndIsRemovedASecondLater()
	{
		GameObject target = Target("Metal");
		Bullet bullet = Shoot("Body", "Metal");
		bullet.doDamage = true;
		Run(3);
		// The sphere is at z 25 with radius 1, so its near surface is at z 24.
		Assert.Equal(24, bullet.transform.position.z, 3);
		GameObject mark = Assert.Single(Engine.objects, o => o.name == "Metal");
		// The hit normal is (0, 0, -1), so the mark's up points back toward the shooter.
		Assert.Equal(-1, (mark.transform.rotation * Vector3.up).z, 3);
		// With mass 2, a velocity of 5 means a push of 10.
		Assert.Equal(5, Push(target), 3);
		Assert.Equal(20, Damage(target));
		// The hit comes at time 0.06, so removal falls near 1.06: the bullet is present after 52
		// frames (1.04) and gone after 54 (1.08).
		Run(49);
		Assert.Contains(bullet.gameObject, Engine.objects);
		Run(2);
		Assert.DoesNotContain(bullet.gameObject, Engine.objects);
	}

	[Theory]
	[InlineData("Metal", "Knife0")]
	[InlineData("Body", "Knife1")]
	[InlineData("Wood", null)]
	public void KnifeMarksGoByIndexOnMetalAndBodyOnly(string tag, string mark)
	{
		Target(tag);
		// Knife is 1 in every row, yet the expected mark follows the tag alone.
		Shoot("Knife0", "Knife1").Knife = 1;
		Run(3);
		Assert.Equal(mark, Marks().SingleOrDefault());
	}

	[Fact]
	public void NoMarksWithImpactHolesOff()
	{
		GameObject target = Target("Metal");
		Shoot("Metal").impactHoles = false;
		Run(3);
		Assert.Equal(5, Push(target), 3);
		Assert.Empty(Marks());
	}

	[Theory]
	[InlineData("Player", true)]
	[InlineData("Metal", false)]
	public void NoDamageToPlayerNorWithDoDamageOff(string tag, bool doDamage)
	{
		GameObject target = Target(tag);
		Shoot().doDamage = doDamage;
		Run(3);
		Assert.Equal(5, Push(target), 3);
		Assert.Equal(0, Damage(target));
	}

	[Fact]
	public void BulletThatHitsNothingIsRemovedAfterItsLife()
	{
		Bullet bullet = Shoot();
		// 24 frames reach 0.48, short of the 0.5 life; 27 frames reach 0.54.
		bullet.life = 0.5f;
		Run(24);
		Assert.Contains(bullet.gameObject, Engine.objects);
		Run(3);
		Assert.DoesNotContain(bullet.gameObject, Engine.objects);
	}

	[Fact]
	public void RocketPushesSpawnsDamagesAndIsGoneInTheFrameItHits()
	{
		GameObject target = Target("Metal");
		rocketfrombullet rocket = new GameObject("Rocket").AddComponent<rocketfrombullet>();
		rocket.doDamage = true;
		rocket.impactObjects.Add(Prefab("Blast"));
		// Unlike the bullet, the rocket leaves the scene in the very step in which it hits.
		Run(2);
		Assert.Contains(rocket.gameObject, Engine.objects);
		Run(1);
		Assert.DoesNotContain(rocket.gameObject, Engine.objects);
		Assert.Equal(new[] { "Blast" }, Marks());
		Assert.Equal(5, Push(target), 3);
		Assert.Equal(20, Damage(target));
	}

	[Theory]
	[InlineData("Soldier_team1", "mat1")]
	[InlineData("Soldier_team2", "mat2")]
	[InlineData("Soldier", null)]
	public void SkinFollowsTheRootsTeamAndIsSetOnce(string rootName, string material)
	{
		GameObject root = new GameObject(rootName), body = new GameObject("Body");
		body.transform.parent = root.transform;
		body.AddComponent<Renderer>();
		changeplayerskin skin = body.AddComponent<changeplayerskin>();
		skin.mat1 = new Material { name = "mat1" };
		skin.mat2 = new Material { name = "mat2" };
		Run(1);
		Assert.Equal(material, body.GetComponent<Renderer>().material?.name);
		// A later team change only counts when no skin was set yet, so Soldier_team1 keeps mat1.
		root.name = "Renamed_team2";
		Run(1);
		Assert.Equal(material ?? "mat2", body.GetComponent<Renderer>().material.name);
	}

	[Fact]
	public void EachMPressFlipsMute()
	{
		AudioSource audio = new GameObject("Radio").AddComponent<AudioSource>();
		audio.gameObject.AddComponent<MuteSound>();
		Run(1, KeyCode.M);
		Assert.True(audio.mute);
		Run(1);
		Assert.True(audio.mute);
		Run(1, KeyCode.M);
		Assert.False(audio.mute);
	}
}
