using UnityEngine;

/// <summary>
/// Stars earned on each level, kept in PlayerPrefs; 0 means the level is not done.
/// </summary>
public static class LevelStats
{
	public enum LevelType
	{
		Campaign
	}

	public delegate void LevelStatsUpdated();
	public static event LevelStatsUpdated OnLevelStatsUpdated;

	static string Key(int world, int level, LevelType type)
	{
		return "LevelStats_" + type + "_" + world + "_" + level;
	}

	public static int GetLevelStats(int world, int level, LevelType type)
	{
		return PlayerPrefs.GetInt(Key(world, level, type), 0);
	}

	public static void SetLevelStats(int world, int level, LevelType type, int stars)
	{
		PlayerPrefs.SetInt(Key(world, level, type), stars);

		if (OnLevelStatsUpdated != null)
			OnLevelStatsUpdated();
	}
}
