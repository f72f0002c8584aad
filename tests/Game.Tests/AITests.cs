/*
 * Drives enemy and patrol tanks through the engine to check how they move and aim: roaming
 * destinations, pattern switches caused by trigger zones and checkpoints, weighted choice among
 * pattern options, and which target an attacking AI picks. The static helpers Tank, Pattern,
 * Options and Patrol build small scenes inside Build. They share the static shell field as the
 * bullet prefab that Tank gives each tower, so Patrol and Field assign shell before they call
 * Tank. Tests seed UnityEngine.Random so that the frame-by-frame outcomes repeat, then step with
 * Frames and check positions, states and Host.Exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AITests : BattleTest
{
	// Enemy1 roams by MovingAI, Enemy2 by MovingByPatterns with a roam-area pattern; both in the
	// example's enemy area (x -8..8, z 2..9).
	[Theory]
	[InlineData("Enemy1")]
	[InlineData("Enemy2")]
	public void AnEnemyDrivesToRandomPointsInsideItsMoveArea(string name)
	{
		Battle();
		// Each enemy is expected to carry only one of these two components; if MovingAI is
		// missing, the loop reads MovingByPatterns instead, which must then be present.
		MovingAI ai = Find<Destroyable>(name).GetComponent<MovingAI>();
		MovingByPatterns patterns = Find<Destroyable>(name).GetComponent<MovingByPatterns>();
		Transform tank = Find<Destroyable>(name).transform;
		List<Vector3> destinations = new List<Vector3>();
		// Samples 500 frames. A destination is recorded only when it differs from the last one
		// recorded, so the list holds each change of waypoint once.
		for (int i = 0; i < 500; i++)
		{
			Frames(1);
			Vector3 destination = ai != null ? ai.destination : patterns.CurrentDestination;
			if (destinations.Count > 0 && destinations.Last() == destination)
				continue;
			destinations.Add(destination);
			Vector3 way = destination - tank.position;
			// While the tank is more than about 0.32 units (the square root of 0.1) from its
			// destination, its flat heading must be within about 26 degrees of the way there,
			// since the cosine must stay above 0.9.
			if (way.sqrMagnitude > 0.1f)
				Assert.True(Vector3.Dot(new Vector3(way.x, 0, way.z).normalized, tank.forward) > 0.9f);
		}

		// Three to eight distinct destinations: the tank must move on to new points several times
		// but must not pick a new point every few frames.
		Assert.InRange(destinations.Count, 3, 8);
		// The bounds are strict and the failing point is printed, so a destination on the edge of
		// the area also fails.
		Assert.All(destinations, d => Assert.True(d.x > -8 && d.x < 8 && d.z > 2 && d.z < 9, d.ToString()));
		Assert.Empty(Host.Exceptions);
	}

	// What the towers of the tanks below shoot.
	static GameObject shell;

	/// <summary>
	/// A bare two-hit-point tank with a child tower and one child shot point. Its position is set
	/// last: the tower and shot point are made at the world origin while the tank is still there,
	/// so they end up at the tank's centre once it moves.
	/// </summary>
	static GameObject Tank(string name, Vector3 at)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Rigidbody>().drag = 2;
		go.AddComponent<SphereCollider>().radius = 0.45f;
		go.AddComponent<AudioSource>();
		go.AddComponent<Destroyable>()._hpMax = 2;
		TankTower tower = new GameObject("Tower").AddComponent<TankTower>();
		tower.transform.parent = go.transform;
		tower.shotPoints = new[] { new GameObject("ShotPoint").AddComponent<ShotPoint>() };
		tower.shotPoints[0].transform.parent = tower.transform;
		tower.bulletPrefab = shell;
		go.transform.position = at;
		return go;
	}

	/// <summary>
	/// The pattern's object gets a two-by-two MoveArea centred on the given point and a Checkpoint.
	/// For (0, 0, -3) the area is x -1..1 and z -4..-2.
	/// </summary>
	static T Pattern<T>(Vector3 at) where T : MovementPattern
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = at;
		MoveArea area = go.AddComponent<MoveArea>();
		area.minX = at.x - 1;
		area.maxX = at.x + 1;
		area.minZ = at.z - 1;
		area.maxZ = at.z + 1;
		go.AddComponent<Checkpoint>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Every option gets chance 1, so all options weigh the same until a test changes a Chance.
	/// </summary>
	static MovementPatternOptions Options(params MovementPattern[] patterns)
	{
		MovementPatternOptions options = new GameObject("Options").AddComponent<MovementPatternOptions>();
		options.Options = patterns.Select(p => new MovementPatternOptions.PatternOption { Pattern = p, Chance = 1 }).ToArray();
		return options;
	}

	// A tank that drives by patterns, at the origin.
	static MovingByPatterns Patrol()
	{
		shell = new GameObject("Shell");
		GameObject tank = Tank("Patrol", new Vector3(0, 0.5f, 0));
		// The Moving component uses the tank's own transform as its director.
		Moving moving = tank.AddComponent<Moving>();
		moving.maxSpeed = 300;
		moving.directorTform = tank.transform;
		// The Attacker fires the tower that Tank made, which is found as a child.
		tank.AddComponent<Attacker>().tankTower = tank.GetComponentInChildren<TankTower>();
		return tank.AddComponent<MovingByPatterns>();
	}

	[Fact]
	public void ATouchedZoneSendsAPatrolToItsCheckpointWhereItWaits()
	{
		UnityEngine.Random.seed = 7;
		MovingByPatterns patrol = null;
		MPToCheckpoint checkpoint = null;
		GameObject zone = null;
		Build(() =>
		{
			patrol = Patrol();
			// The patrol starts by roaming the area around (0, 0, -3).
			patrol.CurrentOptions = Options(Pattern<MPRoamArea>(new Vector3(0, 0, -3)));
			// Checkpoints are driven to at the tanks' height, 0.5.
			checkpoint = Pattern<MPToCheckpoint>(new Vector3(4, 3, 4));
			zone = new GameObject("Zone");
			zone.AddComponent<SphereCollider>().isTrigger = true;
			zone.AddComponent<ChangeOptionsOnTouch>().Options = Options(checkpoint);
			// The zone starts five units away on x, so on the first frame it touches nothing and
			// the roam pattern stays in force.
			zone.transform.position = new Vector3(-5, 0.5f, 0);
		});
		Frames(1);
		Assert.IsType<MPRoamArea>(patrol.CurrentPattern);
		// Moving the zone onto the patrol makes the two colliders overlap. One frame later
		// ChangeOptionsOnTouch must have made the checkpoint the current pattern.
		zone.transform.position = patrol.transform.position;
		Frames(1);
		Assert.Same(checkpoint, patrol.CurrentPattern);
		// The checkpoint stands at (4, 3, 4), but the destination is expected at (4, 0.5, 4), the
		// tanks' height.
		Assert.Equal(new Vector3(4, 0.5f, 4), patrol.CurrentDestination);
		// Allows up to 300 frames for the drive and stops as soon as the state leaves Moving.
		for (int i = 0; i < 300 && patrol.CurrentState == MovingByPatterns.State.Moving; i++)
			Frames(1);
		Assert.Equal(MovingByPatterns.State.Waiting, patrol.CurrentState);
		Assert.True((patrol.transform.position - patrol.CurrentDestination).magnitude < 0.4f);
		// It stays there, stopping again after each new waypoint.
		for (int i = 0; i < 400; i++)
		{
			Frames(1);
			Assert.True((patrol.transform.position - patrol.CurrentDestination).magnitude < 1.5f);
		}
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ACheckpointHandsThePatrolOnToTheNext()
	{
		UnityEngine.Random.seed = 7;
		MovingByPatterns patrol = null;
		Build(() =>
		{
			patrol = Patrol();
			MPToCheckpoint first = Pattern<MPToCheckpoint>(new Vector3(3, 0, 0));
			// The first checkpoint's own options lead to a second checkpoint four units further
			// along z, so the patrol is expected to go on there after it arrives.
			first.PatternOptions = Options(Pattern<MPToCheckpoint>(new Vector3(3, 0, 4)));
			patrol.CurrentOptions = Options(first);
		});
		Frames(800);
		// The check uses the second checkpoint at the tanks' height of 0.5.
		Assert.True((patrol.transform.position - new Vector3(3, 0.5f, 4)).magnitude < 1.5f);
	}

	// Started without options a patrol waits; given them, it roams an area that stands on another object.
	[Fact]
	public void APatrolWithoutOptionsWaitsThenRoamsTheAreaItIsGiven()
	{
		UnityEngine.Random.seed = 7;
		MovingByPatterns patrol = null;
		MovementPatternOptions options = null;
		Build(() =>
		{
			patrol = Patrol();
			MoveArea area = new GameObject("Area").AddComponent<MoveArea>();
			area.minX = -1;
			area.maxX = 1;
			area.minZ = -6;
			area.maxZ = -4;
			MPRoamArea roam = new GameObject("Roam").AddComponent<MPRoamArea>();
			roam.MoveArea = area;
			options = Options(roam);
		});
		Frames(200);
		// With no options nothing moves the tank, so after 200 frames it must still sit exactly
		// where Patrol placed it.
		Assert.Equal(new Vector3(0, 0.5f, 0), patrol.transform.position);
		patrol.SetOptions(options);
		Frames(400);
		Assert.InRange(patrol.CurrentDestination.z, -6f, -4f);
		// The destination must lie within the area's z range of -6..-4, but the tank itself may
		// overshoot by a unit on either side.
		Assert.InRange(patrol.transform.position.z, -7f, -3f);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PatternOptionsArePickedInProportionToTheirChance()
	{
		UnityEngine.Random.seed = 5;
		MovementPatternOptions options = null, empty = null;
		Build(() =>
		{
			MovementPattern[] patterns = Enumerable.Range(0, 3).Select(i => (MovementPattern)Pattern<MPRoamArea>(Vector3.zero)).ToArray();
			options = Options(patterns[0], patterns[1], patterns[2]);
			// The chances become 0, 1 and 3, four in all. Across 400 draws the first option must
			// not be picked at all, and the third should come about three times as often as the
			// second, roughly 300 to 100.
			options.Options[0].Chance = 0;
			options.Options[2].Chance = 3;
			empty = Options();
		});
		int[] picked = new int[3];
		for (int i = 0; i < 400; i++)
		{
			MovementPattern pattern = options.GetNextPattern(null, null);
			// Maps the returned pattern back to the index of its option so that each pick is
			// counted.
			picked[options.Options.ToList().FindIndex(o => o.Pattern == pattern)]++;
		}

		Assert.Equal(0, picked[0]);
		// Accepts a ratio between 2.5 and 3.5 to allow for sampling noise under the fixed seed.
		Assert.InRange(picked[2], picked[1] * 2.5, picked[1] * 3.5);
		// An options list with no entries is expected to throw NullReferenceException rather than
		// return null.
		Assert.Throws<System.NullReferenceException>(() => empty.GetNextPattern(null, null));
	}

	// The AI tank (team 2) at the origin; team 1 tanks at x 5 and z 5, a team 1 base at x -5; walls
	// may hide the tanks.
	static AttackerAI Field(bool wall, float shotDelay)
	{
		AttackerAI ai = null;
		Build(() =>
		{
			shell = new GameObject("Shell");
			// The shell has a Rigidbody and a Bullet with speed 20 and is made inactive in the
			// scene.
			shell.AddComponent<Rigidbody>();
			shell.AddComponent<Bullet>().bulletSpeed = 20;
			shell.SetActive(false);
			TargetManager manager = new GameObject("TargetManager").AddComponent<TargetManager>();
			// Registers one TargetProvider for each team; the test below fetches the provider back
			// with GetProvider.
			manager.Settings = new[] { Team.Team1, Team.Team2 }.Select(team => new TargetManager.TeamSettings { Team = team, Provider = new GameObject(team + "Targets").AddComponent<TargetProvider>() }).ToArray();
			foreach (string name in new[] { "Tank", "Base", "Tank2", "AI" })
			{
				// Places Tank at (5, 0, 0), Base at (-5, 0, 0), Tank2 at (0, 0, 5) and AI at the
				// origin, each raised to a height of 0.5.
				Vector3 at = name == "Tank" ? Vector3.right : name == "Base" ? -Vector3.right : name == "Tank2" ? Vector3.forward : Vector3.zero;
				Target target = Tank(name, at * 5 + new Vector3(0, 0.5f, 0)).AddComponent<Target>();
				target.Team = name == "AI" ? Team.Team2 : Team.Team1;
				target.Type = name == "Base" ? TargetType.Base : TargetType.Tank;
				// With wall set, a box sits halfway between the AI and each team 1 tank, 2.5 along
				// that tank's axis; the base gets no box.
				if (wall && name.StartsWith("Tank"))
					new GameObject("Wall").AddComponent<BoxCollider>().transform.position = at * 2.5f + new Vector3(0, 0.5f, 0);
			}
			ai = Find<Target>("AI").gameObject.AddComponent<AttackerAI>();
			ai.tankTower = ai.GetComponentInChildren<TankTower>();
			ai.shotDelay = shotDelay;
			ai.shotSpread = 1;
		});
		// One frame lets the newly added components start before the AI is returned.
		Frames(1);
		return ai;
	}

	[Fact]
	public void AnAITankShootsNearTheTargetItPrefers()
	{
		UnityEngine.Random.seed = 6;
		AttackerAI ai = Field(false, 0.2f);
		List<Vector3> headings = new List<Vector3>();
		// Records the heading of every bullet fired, to check the aim.
		ai.OnShot += b => headings.Add(b.transform.forward);
		Frames(100);

		// Under the default priority the AI is expected to choose Tank, not Base or Tank2.
		Assert.Equal("Tank", ai.target.name);
		Assert.InRange(headings.Count, 5, 9);
		// The spread of 1 around a target 5 away is within about 15 degrees.
		Assert.All(headings, h => Assert.True(h.x > 0.96f, h.ToString()));
		// More than one distinct heading shows that the spread varies from shot to shot.
		Assert.True(headings.Distinct().Count() > 1);
	}

	[Theory]
	[InlineData(false, false, ChangeTarget.NoChange, null, "Tank")]
	[InlineData(true, false, ChangeTarget.NoChange, null, "Base")]
	[InlineData(false, true, ChangeTarget.NoChange, null, "Base")]
	[InlineData(false, false, ChangeTarget.NoChange, "Base", "Base")]
	[InlineData(false, false, ChangeTarget.ChangeToBetter, "Base", "Tank")]
	[InlineData(false, false, ChangeTarget.ChangeToBetter, "Tank2", "Tank2")]
	public void TheAIPicksAVisibleTargetByTypePriority(bool baseFirst, bool wall, ChangeTarget change, string current, string expected)
	{
		AttackerAI ai = Field(wall, 100);
		ai.ChangeTarget = change;
		if (baseFirst)
			ai.TypePriority = new[] { TargetType.Base, TargetType.Tank };
		TargetProvider provider = TargetManager.Instance.GetProvider(Team.Team2);
		// Asks the Team2 provider with the current target set. The cases: default priority gives
		// Tank; base first gives Base; walls hiding both tanks leave Base; NoChange keeps a
		// current Base; ChangeToBetter leaves Base for Tank but keeps a current Tank2, which is
		// also a tank.
		Target target = provider.GetTarget(ai, current == null ? null : Find<Target>(current));
		Assert.Equal(expected, target.name);
	}
}
