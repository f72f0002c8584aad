/*
 * Tracks one player's shots, hits, kills and picked-up gold during a level, then turns them into
 * three rated statistics and a gold reward when the game ends. Awake registers the singleton and
 * waits for NetLevelSetup to report the spawned player. Init then resets the statistics and
 * subscribes to that player's shots and gold pickups, to the TargetManager death event and to the
 * game-over event. Each fired bullet gets its own hit handler, so HitShots grows as bullets report
 * hits. CountFinalStats reads the counters once the game is over, awards gold through
 * Player.MakeGold and raises OnFinalStatsReady.
 */
using UnityEngine;
using RENLEZA;

public class PlayerStats : MonoBehaviour 
{
	const int World = 1;

	public delegate void StatsEvent();
	public event StatsEvent OnStatsChanged;
	public event StatsEvent OnFinalStatsReady;

	static PlayerStats _instance;
	public static PlayerStats Instance
	{
		get 
		{
			if (_instance == null)
				_instance = FindObjectOfType<PlayerStats>();
			
			return _instance;
		}
	}

	public class Statistic
	{
		public Statistic(int value, int gold, bool star)
		{
			this.Value = value;
			this.Gold = gold;
			this.Star = star;
		}

		static public readonly Statistic Zero = new Statistic(0, 0, false);
		public int Value { get; private set; }
		public int Gold { get; private set; }
		public bool Star { get; private set; }
	}

	public int TotalShots { get; private set; }
	public int HitShots { get; private set; }
	public int KillsCounter { get; private set; }
	public int DropKillsGold { get; private set; }
	public int Accuracy 
	{
		get {
			// Whole-percent hit ratio, truncated: 7 hits of 10 shots gives 70, and zero shots
			// gives 0 instead of dividing by zero.
			return Mathf.Clamp(TotalShots > 0 ? (int)(((float)HitShots / (float)TotalShots) * 100f) : 0, 0, 100);
		}
	}

	public int Health 
	{
		get {
			return Mathf.Clamp((int)((playerDestroyable.HpCurrent / playerDestroyable.HpMax) * 100), 0, 100);
		}
	}
	public Statistic KillsStatistic { get; private set; }
	public Statistic HealthStatistic { get; private set; }
	public Statistic AccuracyStatistic { get; private set; }
	public Statistic AdsStatistic { get; private set; }

	Destroyable playerDestroyable;
	bool FinalStatsReady;

	void Awake() 
	{
		// Only the first instance, or the one the Instance getter already found, subscribes to
		// player setup; any other copy stays idle.
		if (_instance == null || _instance == this)
		{
			_instance = this;
			NetLevelSetup.Instance.OnInitCompleted += NetLevelSetup_OnInitCompleted;
		}
	}

	void Init(GameObject player) 
	{
		HealthStatistic = Statistic.Zero;
		KillsStatistic = Statistic.Zero;
		AccuracyStatistic = Statistic.Zero;
		AdsStatistic = Statistic.Zero;

		NetAttackerPlayer netAttackerPlayer = player.GetComponent<NetAttackerPlayer>();
		netAttackerPlayer.OnShot += netAttackerPlayer_OnShot;
		playerDestroyable = player.GetComponent<Destroyable>();

		TargetManager.Instance.OnDeadRegistered += TargetManager_OnDeadRegistered;
		player.GetComponent<PlayerHost>().OnCatchGold += value => DropKillsGold += value;
		LevelController.Instance.OnGameOver += CountFinalStats;
	}

	void CountFinalStats(bool isWin) 
	{
		if (FinalStatsReady) {
			Debug.LogError("redundant stats counting");
		}

		// A level counts as won only if the game reported a win and at least one kill was made.
		// The accuracy star also needs a win, but the health star does not, so a lost level at
		// full health still earns 10 gold.
		bool win = isWin && KillsCounter > 0;
		bool fullHealth = Health >= 100;
		bool fullAccuracy = Accuracy >= 75 && win; 

		DropKillsGold = win ? DropKillsGold : 0; // если уровень не выполнен - зденьги = 0
		// With 20 gold picked up and all three stars, this gives kills 30, health 50 and accuracy
		// 70, for 150 in total.
		int killsGold = win ? DropKillsGold + 10 : 0; // если уровень не выполнен - зденьги = 0
		int healthGold = fullHealth ? (DropKillsGold * 2) + 10 : 0;
		int accuracyGold = fullAccuracy ? (DropKillsGold * 3) + 10 : 0;

		KillsStatistic = new Statistic(KillsCounter, killsGold, win);
		HealthStatistic = new Statistic(Health, healthGold, fullHealth);
		AccuracyStatistic = new Statistic(Accuracy, accuracyGold, fullAccuracy);

		int realStars = (win ? 1 : 0) + (fullHealth ? 1 : 0) + (fullAccuracy ? 1 : 0);
		int serInt = killsGold + healthGold + accuracyGold;
		// Holds only the extra gold from the multiplier: with 150 base gold and a multiplier of 2,
		// this is 150, while 300 is granted below.
		AdsStatistic = new Statistic(0, (int)(serInt * UserSettings.goldMultiplier - serInt), false);
		Player.MakeGold((int)(serInt * UserSettings.goldMultiplier) );

		// Campaign stars are saved only in offline play.
		if (PhotonNetwork.offlineMode) {
			LevelStats.SetLevelStats(World, LevelLoadingController.CurrentSingleLevel, LevelStats.LevelType.Campaign, realStars);
		}
		FinalStatsReady = true;
		if (OnFinalStatsReady != null)
			OnFinalStatsReady();
	}

	private void NetLevelSetup_OnInitCompleted(GameObject player) {
		if (player) {
			Init(player);
		}
	}

	void TargetManager_OnDeadRegistered(Target killed, PhotonPlayer killer) 
	{
		// Counts only kills credited to the local Photon player; a death with no killer is
		// ignored.
		if (killer != null && killer.ID == PhotonNetwork.player.ID) {
			KillsCounter++;
		}
	}

	void netAttackerPlayer_OnShot(GameObject bullet) 
	{
		TotalShots++;
		bullet.GetComponent<Bullet>().OnHit += bullet_OnHit;
	}

	void bullet_OnHit(Bullet.CollisionResult result) 
	{
		// These three collision results count as hits; any other result leaves HitShots unchanged.
		if (result == Bullet.CollisionResult.HitMovingObject
			|| result == Bullet.CollisionResult.BounceDestroyable
			|| result == Bullet.CollisionResult.HitBullet) 
		{
			HitShots++;
		}
	}
}
