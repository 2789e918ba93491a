using System.Collections.Generic;

public class LevelData
{
	public int Type;
	public int Skip;
}

/// <summary>
/// The game's data: gift skins, levels, and the goals of the daily tasks and the achievements.
/// </summary>
public class ConfigMsg
{
	public static ConfigMsg Instance { get; } = new ConfigMsg();

	// Each skin name is also its PlayerPrefs key and its sprite's name under tex/skin/.
	public string[] GiftSkins = { "player02", "player03", "player04" };

	// The level bar shows the levels in segments of SepLevelCount. Past the last level the list
	// starts again.
	public int SepLevelCount = 5;
	public LevelData[] Levels =
	{
		new LevelData { Type = 0, Skip = 0 },
		new LevelData { Type = 0, Skip = 1 },
		new LevelData { Type = 0, Skip = 1 },
		new LevelData { Type = 0, Skip = 0 },
		new LevelData { Type = 100, Skip = 0 },
	};

	public Dictionary<string, int> TaskGoals = new Dictionary<string, int>
	{
		{ GameRecord.TASK_GET_GOALS, 5 },
		{ GameRecord.TASK_WIN_GAME, 3 },
		{ GameRecord.TASK_GET_KEY, 3 },
		{ GameRecord.TASK_GET_COINS, 100 },
		{ GameRecord.TASK_WATCH_AD, 2 },
	};

	// Each achievement's goal at its grade, saved under the achievement's key with "_GRADE".
	public string[] Achievements =
	{
		GameRecord.ACHIEVEMENT_GET_GOALS,
		GameRecord.ACHIEVEMENT_WIN_GAME,
		GameRecord.ACHIEVEMENT_GET_KEY,
		GameRecord.ACHIEVEMENT_GET_COINS,
		GameRecord.ACHIEVEMENT_WATCH_AD,
		GameRecord.ACHIEVEMENT_PLAY_BALL,
		GameRecord.ACHIEVEMENT_OWN_SKIN,
		GameRecord.ACHIEVEMENT_OWN_BALL,
	};
	public int[] AchievementGoals = { 10, 50, 200 };

	public LevelData GetLevel(int level)
	{
		return Levels[(level - 1) % Levels.Length];
	}
}
