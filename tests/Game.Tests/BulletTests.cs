/*
 * Fires single bullets on an empty scene at tanks, walls and each other, and checks what the
 * Bullet component reports and does: damage and explosion, bounces, head-on bullet hits, cluster
 * shards, tower shot timing, and the power-up flags' serialization round trip. Tank, Wall and
 * BulletObject build the pieces. Fire runs BulletObject inside Build, lets a test set the bullet's
 * flags before it starts, and subscribes the shared hits list to OnHit, so each test compares the
 * collision results it received in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Bullets flying along z on a bare field, against tanks and walls.
public class BulletTests : EngineTest
{
	/// <summary>
	/// xUnit makes a new class instance for each test, so every test starts with an empty list.
	/// </summary>
	readonly List<Bullet.CollisionResult> hits = new List<Bullet.CollisionResult>();

	/// <summary>
	/// The explosion is an inactive child with an audio source; the tests expect a dying bullet to
	/// switch it on and detach it.
	/// </summary>
	static Transform Explosion(GameObject owner)
	{
		GameObject explosion = new GameObject("Explosion");
		explosion.transform.parent = owner.transform;
		explosion.AddComponent<AudioSource>();
		explosion.SetActive(false);
		return explosion.transform;
	}

	/// <summary>
	/// The sphere has radius 0.45 and the tank has 3 hit points, so a damage-1 bullet leaves 2.
	/// </summary>
	static Destroyable Tank(float z, float reflection)
	{
		Destroyable tank = null;
		Build(() =>
		{
			GameObject go = new GameObject("Tank");
			go.layer = 8;
			go.AddComponent<SphereCollider>().radius = 0.45f;
			tank = go.AddComponent<Destroyable>();
			tank._hpMax = 3;
			tank.reflection = reflection;
			tank.explosion = Explosion(go);
			go.transform.position = new Vector3(0, 0.5f, z);
		});
		return tank;
	}

	static void Wall(float z)
	{
		Build(() => new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0.5f, z));
	}

	/// <summary>
	/// The heading is in degrees about y: 0 flies along +z and 180 along -z, at speed 20.
	/// </summary>
	static GameObject BulletObject(float z, float heading)
	{
		GameObject go = new GameObject("Bullet");
		go.layer = 9;
		go.AddComponent<Rigidbody>();
		go.AddComponent<SphereCollider>().radius = 0.15f;
		Bullet bullet = go.AddComponent<Bullet>();
		bullet.damage = 1;
		bullet.bulletSpeed = 20;
		bullet.explosion = Explosion(go);
		go.transform.position = new Vector3(0, 0.5f, z);
		go.transform.rotation = Quaternion.Euler(0, heading, 0);
		return go;
	}

	Bullet Fire(float z, float heading, Action<Bullet> setup)
	{
		Bullet bullet = null;
		Build(() =>
		{
			bullet = BulletObject(z, heading).GetComponent<Bullet>();
			setup(bullet);
		});
		// OnHit is attached after Build, once the bullet exists.
		bullet.OnHit += hits.Add;
		return bullet;
	}

	[Theory]
	[InlineData(true, false, true)]
	[InlineData(false, false, false)]
	[InlineData(true, true, false)]
	public void ABulletThatHitsATankDamagesItAndExplodes(bool player, bool shard, bool counted)
	{
		Destroyable tank = Tank(0, 0);
		Bullet bullet = Fire(-2, 0, b => { b.isPlayerBullet = player; b.isShatter = shard; });
		Transform explosion = bullet.explosion;
		Frames(10);

		Assert.Equal(2f, tank.HpCurrent);
		// Only a player bullet that is not a shard reports HitMovingObject; the other bullets
		// damage the tank without reporting.
		Assert.Equal(counted ? new[] { Bullet.CollisionResult.HitMovingObject } : new Bullet.CollisionResult[0], hits);
		Assert.False(bullet);
		Assert.True(explosion.gameObject.activeSelf);
		Assert.Null(explosion.parent);
	}

	// A fully reflecting tank deflects a bullet, giving it a bounce; a bouncy bullet bounces off a
	// wall. Either flies back the way it came and explodes at the next contact.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ADeflectedOrBouncyBulletBouncesOnceThenExplodes(bool reflectingTank)
	{
		Destroyable tank = reflectingTank ? Tank(0, 1) : null;
		if (!reflectingTank)
			Wall(0);
		Wall(-6);
		// In the tank case, reflection 1 gives the bullet its bounce, so rebound is 0. In the wall
		// case the bullet brings rebound 1 itself. Either way it flies back to the wall at -6.
		Bullet bullet = Fire(-2.2f, 0, b => { b.isPlayerBullet = true; b.rebound = reflectingTank ? 0 : 1; });
		Frames(15);

		Assert.True(bullet);
		Assert.True(bullet.transform.forward.z < -0.99f);
		// Only the deflection by a tank is reported; bouncing off a wall reports nothing.
		Assert.Equal(reflectingTank ? new[] { Bullet.CollisionResult.BounceDestroyable } : new Bullet.CollisionResult[0], hits);
		if (reflectingTank)
			Assert.Equal(3f, tank.HpCurrent);
		Frames(15);
		Assert.False(bullet);
	}

	[Fact]
	public void APlayerBulletThatMeetsAnotherBulletCountsAHitAndBothExplode()
	{
		// Two bullets start four units apart and fly head-on into each other along z.
		Bullet player = Fire(-2, 0, b => b.isPlayerBullet = true);
		Bullet enemy = Fire(2, 180, b => { });
		Frames(10);

		Assert.Equal(new[] { Bullet.CollisionResult.HitBullet }, hits);
		Assert.False(player);
		Assert.False(enemy);
	}

	[Fact]
	public void AClusterBulletBurstsIntoShardsAllAround()
	{
		UnityEngine.Random.seed = 4;
		GameObject shard = Host.Prefab(() => BulletObject(0, 0));
		shard.GetComponent<Bullet>().isShatter = true;
		Wall(0);
		Bullet bullet = Fire(-2, 0, b => { b.clusters = 4; b.clusterPrefab = shard; });
		// Runs at most 20 frames and stops on the frame the bullet is gone.
		for (int i = 0; i < 20 && bullet; i++)
			Frames(1);

		Transform[] shards = Object.FindObjectsOfType<Bullet>().Select(b => b.transform).ToArray();
		Assert.Equal(4, shards.Length);
		// Only the four shards remain. Their headings must cancel, as four directions 90 degrees
		// apart would.
		Assert.True(shards.Aggregate(Vector3.zero, (sum, s) => sum + s.forward).magnitude < 0.01f);
	}

	[Fact]
	public void ATowerFiresItsShotPointsAtOnceOrOneByOne()
	{
		GameObject shell = Host.Prefab(() => BulletObject(0, 0));
		TankTower[] towers = new TankTower[2];
		int[] shots = new int[2];
		Build(() =>
		{
			for (int i = 0; i < 2; i++)
			{
				GameObject tank = new GameObject("Tank");
				towers[i] = new GameObject("Tower").AddComponent<TankTower>();
				towers[i].transform.parent = tank.transform;
				towers[i].bulletPrefab = shell;
				// Tower 0 has no delay between shot points, while tower 1 waits 0.1 s between
				// them.
				towers[i].shotsDelay = i * 0.1f;
				towers[i].shotPoints = new[] { -1, 1 }.Select(x =>
				{
					GameObject point = new GameObject("ShotPoint");
					point.transform.parent = towers[i].transform;
					// The shot points sit at a height of 2, but every bullet is expected at 0.5.
					point.transform.localPosition = new Vector3(x, 2, 1);
					return point.AddComponent<ShotPoint>();
				}).ToArray();
				tank.transform.position = new Vector3(i * 10, 0, 0);
			}
		});
		Frames(1);
		for (int i = 0; i < 2; i++)
		{
			int tower = i;
			towers[i].OnShot += b => shots[tower]++;
			towers[i].Shot(towers[i].transform.position + Vector3.right);
		}
		// Tower 0 fires both points on the call; tower 1 fires none until its delay passes, then
		// one point after each seven frames.
		Assert.Equal(new[] { 2, 0 }, shots);
		Assert.Equal(new[] { 0.5f }, Object.FindObjectsOfType<Bullet>().Select(b => b.transform.position.y).Distinct());
		Assert.True(towers[0].transform.forward.x > 0.99f);
		Frames(7);
		Assert.Equal(new[] { 2, 1 }, shots);
		Frames(7);
		Assert.Equal(new[] { 2, 2 }, shots);
	}

	[Fact]
	public void PowerUpsSurviveTheTripOverTheNetwork()
	{
		// For each public field of PowerUps, sets only that field to true and sends the object
		// through serialize and deserialize.
		foreach (FieldInfo flag in typeof(PUController.PowerUps).GetFields())
		{
			PUController.PowerUps sent = new PUController.PowerUps();
			flag.SetValue(sent, true);
			PUController.PowerUps received = new PUController.PowerUps();
			received.deserialize(sent.serialize());
			foreach (FieldInfo f in typeof(PUController.PowerUps).GetFields())
				Assert.Equal(f == flag, f.GetValue(received));
		}
	}
}
