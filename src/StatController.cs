/*
 * Sets the level label when network setup completes: "Level" with the current number offline,
 * "Fight!" online. When PlayerStats reports final stats, it fills both stat rows.
 */
using UnityEngine;

public class StatController : MonoBehaviour
{
	public Stat[] diamondsStats; //kills, health, accuracy, advertisements
	public Stat[] goldStats;

	const string FIGHT_STRING = "Fight!";
	const string LEVEL_STRING = "Level ";

	void Awake()
	{
		NetLevelSetup.Instance.OnInitCompleted += NetLevelSetup_OnInitCompleted;
		PlayerStats.Instance.OnFinalStatsReady += VisualizeFinalStats;
	}

	void NetLevelSetup_OnInitCompleted(GameObject player)
	{
		GameMenu.GameInstance.LevelLabel.text = PhotonNetwork.offlineMode ? LEVEL_STRING + LevelLoadingController.CurrentSingleLevel : FIGHT_STRING;
	}

	public void VisualizeFinalStats()
	{
		if (!PhotonNetwork.player.GetSpectatorStatus ()) {
			PlayerStats.Statistic[] stats = new PlayerStats.Statistic[] {PlayerStats.Instance.KillsStatistic,
				PlayerStats.Instance.HealthStatistic, PlayerStats.Instance.AccuracyStatistic, PlayerStats.Instance.AdsStatistic
			};
			
			// Each of the four statistics fills the same index in both arrays. Each array
			// therefore needs at least four entries, in the order kills, health, accuracy, ads.
			for (int i = 0; i < stats.Length; i++) {
				diamondsStats [i].SetStat (stats [i].Value.ToString (), stats [i].Star);
				goldStats [i].SetStat (stats [i].Gold.ToString (), true);
			}
		} else {
			foreach(Stat stat in diamondsStats){
				stat.SetStat("0", true);
			}
			foreach(Stat stat in goldStats){
				stat.SetStat("0", true);
			}
		}
	}
}
