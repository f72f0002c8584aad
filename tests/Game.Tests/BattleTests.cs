/*
 * Plays the example battle through the engine host. It covers driving and shooting the player tank
 * by touch, gun heat, power-ups, kills and drops, winning and losing, pausing, and a networked
 * tank's readiness and damage. BattleTest holds the shared setup, which AITests also derives from.
 * Battle seeds the random generator and clicks from the main menu into a level; helpers find the
 * player tank, tap a world point through the game camera and freeze an enemy. Results are read
 * from scene objects, menu nodes, UI label texts and lines in Printed.
 */
using System.Linq;
using RENLEZA;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The example's battle, reached from the main menu as a player reaches it.
public abstract class BattleTest : EngineTest
{
	protected static void Battle()
	{
		// A fixed seed makes the enemies' random choices repeat from run to run.
		UnityEngine.Random.seed = 1;
		StartExample();
		// Sixty frames for the main menu, then Back, Single and Play, and five frames for the
		// level to spawn its tanks.
		Do("frames 60", "click Back", "click Single", "click Play", "frames 5");
	}

	protected static GameObject PlayerTank()
	{
		// The player tank is a spawned clone, so it is found by its instance name.
		return Find<PlayerHost>("BattleTank(Clone)").gameObject;
	}

	// A finger on the screen where the world point is, for one frame.
	protected static void Tap(Vector3 world)
	{
		// Converts the world point to screen pixels. The finger is held for one frame and then
		// released, with one more frame to follow.
		Vector3 p = PlayerControls.Instance.GameCamera.WorldToScreenPoint(world);
		Host.Touch(p.x, p.y);
		Frames(1);
		Host.ReleaseTouches();
		Frames(1);
	}

	// The enemy stays where it is and holds its fire.
	protected static Destroyable Freeze(string enemy)
	{
		Destroyable tank = Find<Destroyable>(enemy);
		// Both the mover and the AI are disabled and the velocity is cleared, so the enemy neither
		// drifts nor shoots.
		tank.GetComponent<Moving>().enabled = false;
		tank.GetComponent<AttackerAI>().enabled = false;
		tank.rigidbody.velocity = Vector3.zero;
		return tank;
	}
}

public class BattleTests : BattleTest
{
	[Fact]
	public void TheJoystickDrivesThePlayerTankAndATouchShootsWhereItsRayHits()
	{
		Battle();
		GameObject tank = PlayerTank();
		TankTower tower = tank.GetComponentInChildren<TankTower>();
		// Holding the joystick at screen point (280, 144) for 30 frames is expected to drive the
		// tank along +x and turn it to face +x.
		Do("touch 280 144", "frames 30", "release", "frames 1");
		Assert.True(tank.transform.position.x > 0.5f);
		Assert.True(tank.transform.forward.x > 0.99f);

		Tap(tank.transform.position + new Vector3(0, 0, 5));
		Bullet bullet = Object.FindObjectsOfType<Bullet>().Single(b => b.isPlayerBullet);
		Assert.True(tower.transform.forward.z > 0.99f);
		// The bullet leaves along +z, the direction of the tap, at over 19 units a second.
		Assert.True(bullet.rigidbody.velocity.z > 19f);
		Assert.Contains("sound: shot", Printed);
		Assert.Equal(1, tower.GetComponentInChildren<ParticleSystem>().particleCount);
		// Recoil pushes the tower behind the tank's centre along -z; 30 frames later it must be
		// back within 0.05.
		Assert.True((tower.transform.position - tank.transform.position).z < -0.05f, "recoil");
		Frames(30);
		Assert.True((tower.transform.position - tank.transform.position).magnitude < 0.05f, "back from recoil");
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ShotsWaitForTheShotDelayAndTooManyLockTheGunUntilTheCooldownEnds()
	{
		Battle();
		GameObject tank = PlayerTank();
		int shots = 0;
		tank.GetComponent<NetAttackerPlayer>().OnShot += b => shots++;
		Vector3 aim = tank.transform.position + new Vector3(0, 0, 5);
		Frames(20);
		// The first tap comes 20 frames in and fires. The second comes about five frames later,
		// within the shot delay, and is refused, so only one shot counts.
		Tap(aim);
		Frames(5);
		Tap(aim);
		Assert.Equal(1, shots);

		// Each shot heats the gun by 0.5 s, which cools at 1 s a second; past 2 s it locks.
		for (int i = 0; i < 11; i++)
		{
			Frames(14);
			Tap(aim);
		}
		// Of these eleven taps ten fire and one is refused once the heat passes 2 s, making 11
		// shots in all. The 100-frame rest below cools the gun enough for the twelfth.
		Assert.Equal(11, shots);
		Frames(100);
		Tap(aim);
		Assert.Equal(12, shots);
	}

	[Fact]
	public void OwnedPowerUpsStrengthenThePlayerTankAndItsBullets()
	{
		foreach (string id in new[] { "PU_Health", "PU_Reflection", "PU_BouncyBullets", "PU_HeavyBullets", "PU_ClusterBullets", "PU_SniperBullets" })
			PlayerPrefsPlus.SetBool(id, true);
		Battle();
		GameObject tank = PlayerTank();
		Destroyable hull = tank.GetComponent<Destroyable>();
		Assert.Equal(8f, hull.HpMax);
		Assert.Equal(8f, hull.HpCurrent);
		Assert.Equal(0.5f, hull.reflection);

		Frames(20);
		Tap(tank.transform.position + new Vector3(0, 0, 5));
		Bullet bullet = Object.FindObjectsOfType<Bullet>().Single(b => b.isPlayerBullet);
		// Compared in order: damage, rebound, clusters, scale on x and speed.
		Assert.Equal(new object[] { 2f, 1, 4, 3f, 48f }, new object[] { bullet.damage, bullet.rebound, bullet.clusters, bullet.transform.localScale.x, bullet.bulletSpeed });
		Assert.Same(PhotonNetwork.player, bullet.owner);
		Frames(3);
		// Three frames after the shot, the tank still has full health.
		Assert.Equal(8f, hull.HpCurrent);
	}

	[Fact]
	public void AKilledEnemyExplodesLeavesTheTargetsAndDropsWhatTheTankCatches()
	{
		Battle();
		GameObject tank = PlayerTank();
		Destroyable enemy = Find<Destroyable>("Enemy1");
		Transform explosion = enemy.explosion;
		// Two points of damage destroy the enemy; a destroyed UnityEngine.Object compares false.
		enemy.TakeDamage(2, PhotonNetwork.player);
		Frames(5);
		Assert.False(enemy);
		// The explosion is detached from the enemy, so it stays in the scene with its light on.
		Assert.Null(explosion.parent);
		Assert.True(explosion.light.intensity > 0);
		Assert.Contains("sound: explosion", Printed);
		// The team provider is expected to hold one target, the enemy that is left.
		Assert.Equal(1, Find<TargetProvider>("Team1Targets").TargetsCount);
		Assert.Equal(1, PlayerStats.Instance.KillsCounter);

		DropController gold = Object.FindObjectsOfType<DropController>().Single(d => d.dropType == DropController.DropType.Gold);
		Assert.Equal(10, gold.value);
		// Health heals up to the maximum, and past it raises the maximum.
		Destroyable hull = tank.GetComponent<Destroyable>();
		// Brings the hull down to 3. Each health drop of 2 then gives 3 + 2 = 5 and 5 + 2 = 7, and
		// the maximum is expected to follow to the same values.
		hull.TakeDamage(hull.HpCurrent - 3, null);
		foreach (int expected in new[] { 5, 7 })
		{
			// Each health drop is a copy of the gold drop, placed on the tank and retyped.
			DropController health = ((GameObject)Object.Instantiate(gold.gameObject, tank.transform.position, Quaternion.identity)).GetComponent<DropController>();
			health.dropType = DropController.DropType.Health;
			health.value = 2;
			Frames(2);
			Assert.False(health);
			Assert.Equal(new[] { expected, expected }, new[] { (int)hull.HpCurrent, (int)hull.HpMax });
		}
		// Putting the gold on the tank lets it be caught on the next frames.
		gold.transform.position = tank.transform.position;
		Frames(2);
		Assert.False(gold);
		Assert.Equal(10, PlayerStats.Instance.DropKillsGold);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void DestroyingEveryEnemyWinsAndPaysForKillsHealthAndAccuracy()
	{
		Battle();
		GameObject tank = PlayerTank();
		Frames(20);
		foreach (string name in new[] { "Enemy1", "Enemy2" })
		{
			// Two taps, 40 frames apart, take the frozen enemy's two hit points.
			Destroyable enemy = Freeze(name);
			for (int shot = 0; shot < 2; shot++)
			{
				Tap(enemy.transform.position);
				Frames(40);
			}
			// A kill may drop no gold, so the drop is caught only when one exists.
			DropController gold = Object.FindObjectsOfType<DropController>().FirstOrDefault(d => d.dropType == DropController.DropType.Gold);
			if (gold != null)
				gold.transform.position = tank.transform.position;
			Frames(2);
		}
		Frames(10);

		Assert.Equal(new[] { "WinStats" }, ActiveNodes());
		// 10 gold caught before the last kill: kills 10 + 10, health 2 * 10 + 10, accuracy 3 * 10 + 10.
		string[] lines = { "Kills 2", "Health 100", "Accuracy 100", "Bonus 0", "gold 20", "gold 30", "gold 40", "gold 0" };
		string[] labels = { "Kills", "Health", "Accuracy", "Bonus", "KillsGold", "HealthGold", "AccuracyGold", "BonusGold" };
		Assert.Equal(lines, labels.Select(l => Find<UILabel>(l + "Label").text));
		Assert.True(Find<Stat>("Accuracy").star.gameObject.activeSelf);
		// The four gold lines add up to 20 + 30 + 40 + 0 = 90, on top of the 100 that the lose
		// test shows the player keeping.
		Assert.Equal(190, Player.Gold);
		// Three stars are stored for campaign level 1-1.
		Assert.Equal(3, LevelStats.GetLevelStats(1, 1, LevelStats.LevelType.Campaign));
	}

	[Fact]
	public void LosingTheTankEndsTheGameOnceWithNoGoldAndNoStars()
	{
		Battle();
		int overs = 0;
		// Counts game-over events to check that the end happens only once.
		LevelController.Instance.OnGameOver += win => overs++;
		PlayerTank().GetComponent<Destroyable>().TakeDamage(100, null);
		Frames(5);
		// Enemies killed after the player's tank is gone must not raise a second game over or a
		// win.
		Find<Destroyable>("Enemy1").TakeDamage(2, PhotonNetwork.player);
		Find<Destroyable>("Enemy2").TakeDamage(2, PhotonNetwork.player);
		Frames(10);

		Assert.Equal(1, overs);
		Assert.Equal(new[] { "LoseStats" }, ActiveNodes());
		Assert.Equal("Kills 0", Find<UILabel>("KillsLabel").text);
		Assert.False(Find<Stat>("Health").star.gameObject.activeSelf);
		Assert.Equal(100, Player.Gold);
		Assert.Equal(0, LevelStats.GetLevelStats(1, 1, LevelStats.LevelType.Campaign));
	}

	[Fact]
	public void PauseStopsTheBattleUntilResumed()
	{
		Battle();
		Transform enemy = Find<Destroyable>("Enemy1").transform;
		Do("frames 100", "click Pause", "frames 2");
		Assert.Equal(new[] { "Pause" }, ActiveNodes());
		Vector3 paused = enemy.position;
		Do("frames 100");
		// While paused, the enemy's position must not change at all.
		Assert.Equal(paused, enemy.position);
		Do("click Resume", "frames 100");
		Assert.Equal(new[] { "GameGUI" }, ActiveNodes());
		Assert.NotEqual(paused, enemy.position);
	}

	[Fact]
	public void TheSpeedPowerUpMakesThePlayerTankFaster()
	{
		PlayerPrefsPlus.SetBool("PU_Speed", true);
		Battle();
		Do("touch 280 144", "frames 50", "release");
		// With PU_Speed the same 50 frames of joystick are expected to carry the tank past x 2.2.
		Assert.True(PlayerTank().transform.position.x > 2.2f);
	}

	[Fact]
	public void TheClassicTankDrivesByJoystickAndTakesItsPowerUps()
	{
		PlayerPrefsPlus.SetBool("PU_Health", true);
		PlayerPrefsPlus.SetBool("PU_HeavyBullets", true);
		Battle();
		// The example tank's networked mover is disabled, leaving the joystick to the classic tank
		// built below.
		PlayerTank().GetComponent<NetMovingPlayer>().enabled = false;
		// The shell prefab comes from the host, and its speed of 20 is the value the power-ups
		// start from.
		GameObject shell = Host.Prefab(() => new GameObject("Shell").AddComponent<Rigidbody>().gameObject.AddComponent<Bullet>().gameObject);
		shell.GetComponent<Bullet>().bulletSpeed = 20;
		GameObject tank = null;
		Build(() =>
		{
			tank = new GameObject("Classic");
			tank.AddComponent<Rigidbody>().drag = 2;
			tank.AddComponent<Destroyable>()._hpMax = 5;
			TankTower tower = new GameObject("Tower").AddComponent<TankTower>();
			tower.transform.parent = tank.transform;
			tower.bulletPrefab = shell;
			tower.shotPoints = new[] { new GameObject("ShotPoint").AddComponent<ShotPoint>() };
			tower.shotPoints[0].transform.parent = tower.transform;
			tank.AddComponent<AudioSource>();
			MovingPlayer moving = tank.AddComponent<MovingPlayer>();
			moving.maxSpeed = 300;
			moving.directorTform = new GameObject("Director").transform;
			moving.directorTform.parent = tank.transform;
			AttackerPlayer attacker = tank.AddComponent<AttackerPlayer>();
			attacker.tankTower = tower;
			attacker.shotDelay = 0.3f;
			tank.AddComponent<PlayerPowerUps>();
			tank.transform.position = new Vector3(4, 0.5f, -6);
		});
		Do("touch 280 144", "frames 30", "release", "frames 1");

		Assert.True(tank.transform.position.x > 4.5f);
		Assert.True(tank.transform.forward.x > 0.99f);
		// PU_Health raises the built tank's maximum from 5 to 8.
		Assert.Equal(8f, tank.GetComponent<Destroyable>().HpMax);
		Bullet bullet = tank.GetComponentInChildren<TankTower>().bulletPrefab.GetComponent<Bullet>();
		Assert.False(bullet.gameObject.activeSelf);
		// The tower now holds an inactive bullet copy with the heavy-bullet values: damage 2,
		// speed 16 and scale 2.
		Assert.Equal(new[] { 2f, 16f, 2f }, new[] { bullet.damage, bullet.bulletSpeed, bullet.transform.localScale.x });
		// The prefab shared through Host.Prefab keeps its speed of 20, so the power-ups changed
		// only the copy.
		Assert.Equal(20f, shell.GetComponent<Bullet>().bulletSpeed);
		int shots = 0;
		tank.GetComponent<AttackerPlayer>().OnShot += b => shots++;
		Tap(tank.transform.position + new Vector3(0, 0, 5));
		Assert.Equal(1, shots);
		Assert.Empty(Host.Exceptions);
	}

	// A player's tank as the network sees it, with a level setup that makes no tank of its own.
	static NetDestroyable NetTank(int owner)
	{
		NetDestroyable tank = null;
		Build(() =>
		{
			// The setup is disabled so that it builds no tank of its own; only the one below
			// exists.
			new GameObject("Setup").AddComponent<NetLevelSetup>().enabled = false;
			GameObject go = new GameObject("Tank");
			// The PhotonView owner id decides which copy of the tank counts as the owner's.
			go.AddComponent<PhotonView>().ownerId = owner;
			tank = go.AddComponent<NetDestroyable>();
			tank._hpMax = 5;
			go.AddComponent<Target>();
			go.AddComponent<NetPlayerPowerUps>();
			go.AddComponent<PlayerHost>();
		});
		return tank;
	}

	[Fact]
	public void ATankIsReadyForTheGameOnlyOnceItsPowerUpsAreApplied()
	{
		NetPlayerPowerUps powerUps = NetTank(0).GetComponent<NetPlayerPowerUps>();
		powerUps.enabled = false;
		int ready = 0;
		NetLevelSetup.Instance.OnGameReady += () => ready++;
		// While its power-ups are disabled the tank is not ready, so OnGameReady must not fire.
		Frames(3);
		Assert.Equal(0, ready);
		powerUps.enabled = true;
		Frames(3);
		Assert.Equal(1, ready);
	}

	// Offline the damage is taken at once; online the owner's copy sends it to every copy through
	// the server, and the other copies leave it to their owner.
	[Theory]
	[InlineData(true, 0, 4f, true)]
	[InlineData(false, -1, 5f, true)]
	[InlineData(false, 7, 5f, false)]
	public void NetDestroyableTakesDamageOfflineAndThroughItsOwnerOnline(bool offline, int owner, float hp, bool vibrates)
	{
		PhotonNetwork.offlineMode = offline;
		NetDestroyable tank = NetTank(owner);
		Frames(1);
		// Traces the cases from 5 hit points: offline the hit applies at once, leaving 4, with a
		// vibration. Online with owner -1 the health stays 5, since the hit goes through the
		// server, but the owner's copy still vibrates. With owner 7 the health stays 5 and nothing
		// vibrates.
		tank.TakeDamage(1, null);
		Assert.Equal(hp, tank.HpCurrent);
		Assert.Equal(vibrates, Printed.Contains("vibrate: 100 ms"));
	}
}
