using UnityEngine;

/// <summary>
/// The game itself: it keeps the saved level and shows it on the HUD.
/// </summary>
public class game : MonoBehaviour
{
	public static game Instance;
	public enum gameState
	{
		play,
		over,
	}
	public gameState State;
	public LevelData leveldata;
	public int playBallCount;
	public Ball ball;

	void Awake ()
	{
		Instance = this;
	}
	void Start ()
	{
		showLevel();
	}

	/// <summary>
	/// Saves the next level and shows it. The skip button of the level left is hidden first.
	/// </summary>
	public void gameNext()
	{
		PlayerPrefs.SetInt(GameRecord.LEVELID, PlayerPrefs.GetInt(GameRecord.LEVELID, 1) + 1);
		GameUI2d.Instance.showSkipBtn(false);
		showLevel();
	}
	public void gameSkipLevel()
	{
		gameNext();
	}

	void showLevel()
	{
		int level = PlayerPrefs.GetInt(GameRecord.LEVELID, 1);
		int count = ConfigMsg.Instance.SepLevelCount;
		leveldata = ConfigMsg.Instance.GetLevel(level);
		State = gameState.play;
		playBallCount = 0;
		GameUI2d.Instance.UpdateLevel(level, (level - 1) % count + 1, count);
		GameUI2d.Instance.UpdateCoins(true);
		GameUI2d.Instance.UpdatePlayCount(true);
		GameUI2d.Instance.showMainBtns(true);
		GameUI2d.Instance.showSkipBtn(true);
	}
}
