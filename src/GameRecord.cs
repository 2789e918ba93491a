/// <summary>
/// Defines the string keys under which the game stores its progress and settings in PlayerPrefs:
/// level, coins, keys, the current skin and ball, sound and vibration, sign-in state, tasks and
/// achievements. Other classes pass these constants straight to PlayerPrefs. For example, GameUI2d
/// reads and toggles VIBRATE and SOUND, and GiftWin writes CURRENT_PLAYER. Renaming a constant is
/// safe, but changing its string value makes earlier saved data unreachable under the new key. The
/// class holds no data of its own and has only a single shared instance.
/// </summary>
public class GameRecord
{
	public const string LEVELID = "LEVELID";
	public const string GAME_PASS = "GAME_PASS";
	public const string COINS = "COINS";
	public const string BUY_NO_AD = "BUY_NO_AD";
	public const string LOOK_INTER_ADS = "LOOK_INTER_ADS";
	public const string KEYCOUNT = "KEYCOUNT";
	/// <summary>
	/// The value differs from the constant's name. MusicManger.Get reads the literal "SOUND_MUTE",
	/// so both refer to the same stored setting and must stay equal. A stored 1, which is also the
	/// default, means sound on; 0 means off.
	/// </summary>
	public const string SOUND = "SOUND_MUTE";
	public const string RAND_SCENE_LIST = "RAND_SCENE_LIST";
	public const string VIBRATE = "VIBRATE";
	public const string CURRENT_PLAYER = "CURRENT_PLAYER";
	public const string CURRENT_BALL = "CURRENT_BALL";
	public const string SIGN_TIME = "SIGN_TIME";
	public const string SIGN_DAY = "SIGN_DAY";
	public const string TASK_TIME = "TASK_TIME";
	public const string TASK_GET_GOALS = "TASK_GET_GOALS";
	public const string TASK_WIN_GAME = "TASK_WIN_GAME";
	public const string TASK_GET_KEY = "TASK_GET_KEY";
	public const string TASK_GET_COINS = "TASK_GET_COINS";
	public const string TASK_WATCH_AD = "TASK_WATCH_AD";
	public const string ACHIEVEMENT_GET_GOALS = "ACHIEVEMENT_GET_GOALS";
	public const string ACHIEVEMENT_WIN_GAME = "ACHIEVEMENT_WIN_GAME";
	public const string ACHIEVEMENT_GET_KEY = "ACHIEVEMENT_GET_KEY";
	public const string ACHIEVEMENT_GET_COINS = "ACHIEVEMENT_GET_COINS";
	public const string ACHIEVEMENT_WATCH_AD = "ACHIEVEMENT_WATCH_AD";
	public const string ACHIEVEMENT_PLAY_BALL = "ACHIEVEMENT_PLAY_BALL";
	public const string ACHIEVEMENT_OWN_SKIN = "ACHIEVEMENT_OWN_SKIN";
	public const string ACHIEVEMENT_OWN_BALL = "ACHIEVEMENT_OWN_BALL";
	public const string ACHIEVEMENT_GET_GOALS_GRADE = "ACHIEVEMENT_GET_GOALS_GRADE";
	public const string ACHIEVEMENT_WIN_GAME_GRADE = "ACHIEVEMENT_WIN_GAME_GRADE";
	public const string ACHIEVEMENT_GET_KEY_GRADE = "ACHIEVEMENT_GET_KEY_GRADE";
	public const string ACHIEVEMENT_GET_COINS_GRADE = "ACHIEVEMENT_GET_COINS_GRADE";
	public const string ACHIEVEMENT_WATCH_AD_GRADE = "ACHIEVEMENT_WATCH_AD_GRADE";
	public const string ACHIEVEMENT_PLAY_BALL_GRADE = "ACHIEVEMENT_PLAY_BALL_GRADE";
	public const string ACHIEVEMENT_OWN_SKIN_GRADE = "ACHIEVEMENT_OWN_SKIN_GRADE";
	public const string ACHIEVEMENT_OWN_BALL_GRADE = "ACHIEVEMENT_OWN_BALL_GRADE";

	private GameRecord()
	{
	}

	/// <summary>
	/// Created when the type initializes. The private constructor stops any other instance, but
	/// every member is const, so callers use the constants directly.
	/// </summary>
	public static GameRecord Instance { get; } = new GameRecord();
}
