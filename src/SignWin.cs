using System;
using UnityEngine;

/// <summary>
/// The sign-in, task and achievement window. Its checks tell the HUD whether anything waits to be
/// claimed.
/// </summary>
public class SignWin : MonoBehaviour
{
	static string today()
	{
		return DateTime.Now.ToString("yyyyMMdd");
	}

	public static bool IsCanSign()
	{
		return PlayerPrefs.GetString(GameRecord.SIGN_TIME, "0") != today();
	}

	// The task counts belong to the day saved in TASK_TIME; on any other day they are stale.
	public static bool IsTaskCanClaim()
	{
		if (PlayerPrefs.GetString(GameRecord.TASK_TIME, "0") != today())
			return false;
		foreach (var task in ConfigMsg.Instance.TaskGoals)
		{
			if (PlayerPrefs.GetInt(task.Key, 0) >= task.Value)
				return true;
		}
		return false;
	}

	public static bool IsAchievementCanClaim()
	{
		int[] goals = ConfigMsg.Instance.AchievementGoals;
		foreach (string key in ConfigMsg.Instance.Achievements)
		{
			int grade = PlayerPrefs.GetInt(key + "_GRADE", 0);
			if (grade < goals.Length && PlayerPrefs.GetInt(key, 0) >= goals[grade])
				return true;
		}
		return false;
	}
}
