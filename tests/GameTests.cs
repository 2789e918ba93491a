/*
 * Runs xUnit tests against the game's UI scene. Each test rebuilds the scene from seeded
 * PlayerPrefs, drives it with clicks and fixed frame steps, then checks objects found by path
 * under the "UI" root. Side effects such as ads, sounds, URLs and blits are checked by capturing
 * console output. Tests share static state (PlayerPrefs, singletons, Console.Out, the engine
 * host), so the assembly attribute turns off parallel runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MusicManger;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scene afresh and plays its frames through the engine stand-in.
public class GameTests
{
	/// <summary>
	/// Resets the engine, wipes prefs and seeds the given ints before Scene.Build, so the new scene
	/// reads the seeded values while it builds. Calling it again inside a test, as the coins test
	/// does, starts over from nothing.
	/// </summary>
	static void Start(params (string key, int value)[] prefs)
	{
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
		foreach (var pref in prefs)
			PlayerPrefs.SetInt(pref.key, pref.value);
		Scene.Build();
	}

	/// <summary>
	/// Every path is relative to the root "UI" object, so "Gift/NOBtn" looks up "UI/Gift/NOBtn".
	/// </summary>
	static GameObject Find(string path) => GameObject.Find("UI/" + path);
	static bool Active(string path) => Find(path).activeSelf;
	static string Text(string path) => Find(path).GetComponent<Text>().text;

	/// <summary>
	/// Steps one frame after the click so the scene advances before the caller asserts.
	/// </summary>
	static void Click(string path)
	{
		EngineHost.Click(Find(path));
		EngineHost.Step(Scene.Frame);
	}

	/// <summary>
	/// Steps whole frames until the accumulated time reaches the given seconds. A duration shorter
	/// than one frame still steps once, and zero steps none.
	/// </summary>
	static void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += Scene.Frame)
			EngineHost.Step(Scene.Frame);
	}

	/// <summary>
	/// Returns everything written to the console while the action ran, read from a fresh writer.
	/// </summary>
	static string Log(Action action)
	{
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		action();
		return log.ToString();
	}

	[Fact]
	public void SettingsPanelTogglesVibrationAndSound()
	{
		// With vibration seeded at 0 the close mark starts visible. One click sets it to 1 and
		// hides the mark.
		Start((GameRecord.VIBRATE, 0));
		Assert.True(Active("MainBtns/SetBtn/Obj/VibrateBtn/close"));
		Click("MainBtns/SetBtn");
		Assert.True(Active("MainBtns/SetBtn/Obj"));
		Click("MainBtns/SetBtn/Obj/VibrateBtn");
		Assert.Equal(1, PlayerPrefs.GetInt(GameRecord.VIBRATE));
		Assert.False(Active("MainBtns/SetBtn/Obj/VibrateBtn/close"));
		// That click still logs a button sound while it turns sound off, so SOUND becomes 0.
		// Afterwards a click logs nothing containing "play".
		Assert.Contains("play button", Log(() => Click("MainBtns/SetBtn/Obj/SoundBtn")));
		Assert.Equal(0, PlayerPrefs.GetInt(GameRecord.SOUND));
		Assert.True(Active("MainBtns/SetBtn/Obj/SoundBtn/close"));
		Assert.DoesNotContain("play", Log(() => Click("MainBtns/SetBtn")));
		Assert.False(Active("MainBtns/SetBtn/Obj"));
	}

	[Fact]
	public void MainButtonsOpenTheirWindowsUnderTheHud()
	{
		// Windows are created as "(Clone)" children of the UI root. TaskBtn opens SignWin.
		Start();
		Click("MainBtns/SkinBtn");
		Click("MainBtns/BallBtn");
		Click("MainBtns/TaskBtn");
		Assert.NotNull(Find("SkinWin(Clone)").GetComponent<SkinWin>());
		Assert.NotNull(Find("BallWin(Clone)").GetComponent<BallWin>());
		Assert.NotNull(Find("SignWin(Clone)").GetComponent<SignWin>());
	}

	[Fact]
	public void ReviewOpensTheStorePage()
	{
		Start();
		// The review button logs a market URL built from the application identifier.
		Assert.Contains("OpenURL market://details?id=" + Application.identifier, Log(() => Click("MainBtns/ReviewBtn")));
	}

	[Fact]
	public void SkipMovesOnAfterTheAdAndStaysHiddenOnALevelWithSkipZero()
	{
		// At level 3 the skip button shows its localized text. Clicking it logs the "Jumpover"
		// reward ad, saves level 4 and rebuilds the bar, then hides the button.
		Start((GameRecord.LEVELID, 3));
		Assert.Equal(LocalizationManager.Instance.GetValue("SkipLevel"), Text("SkipBtn/SkipBtnText"));
		Assert.Contains("reward ad Jumpover", Log(() => Click("SkipBtn")));
		Assert.Equal(4, PlayerPrefs.GetInt(GameRecord.LEVELID));
		Assert.Equal("4", Text("Level/Current/CurrentLevel"));
		Assert.Equal(5, Find("Level/Sep").transform.childCount);
		Assert.False(Active("SkipBtn"));
	}

	[Fact]
	public void LevelBarShowsTheSegmentAroundTheLevel()
	{
		// Level 3 lays out five separators 60 units apart, centred on 0. Each separator's three
		// children are active in the pattern 111 111 110 100 100. The current marker sits at -190,
		// half the 380 line width to the left.
		Start((GameRecord.LEVELID, 3));
		Transform sep = Find("Level/Sep").transform;
		Assert.Equal(new[] { -120f, -60f, 0f, 60f, 120f }, Enumerable.Range(0, 5).Select(i => sep.GetChild(i).localPosition.x));
		Assert.Equal("111 111 110 100 100", string.Join(" ", Enumerable.Range(0, 5).Select(i =>
			string.Concat(Enumerable.Range(0, 3).Select(c => sep.GetChild(i).GetChild(c).gameObject.activeSelf ? 1 : 0)))));
		Assert.Equal("3", Text("Level/Current/CurrentLevel"));
		Assert.Equal("4", Text("Level/Next/NextLevel"));
		Assert.Equal(380f, Find("Level/Line").GetComponent<RectTransform>().sizeDelta.x);
		Assert.Equal(-190f, Find("Level/Current").transform.localPosition.x);
	}

	[Fact]
	public void CoinsShowTheSavedTotalButTheRunsCountOnALevelOfType100WithNoLevelBar()
	{
		// The saved total shows first. After rebuilding at level 5, the text shows 0 instead and
		// the level bar is hidden.
		Start((GameRecord.COINS, 50));
		Assert.Equal("50", Text("Coins/CoinsText"));
		Start((GameRecord.COINS, 50), (GameRecord.LEVELID, 5));
		Assert.Equal("0", Text("Coins/CoinsText"));
		Assert.False(Active("Level"));
	}

	[Fact]
	public void PlayedBallsHideTheMarkOfTheirSlot()
	{
		Start();
		// With two balls played, mark child 1 is hidden in slots 0 and 1 and stays shown in slot
		// 2.
		game.Instance.playBallCount = 2;
		GameUI2d.Instance.UpdatePlayCount(true);
		Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => Find("PlayCount").transform.GetChild(i).GetChild(1).gameObject.activeSelf));
	}

	[Fact]
	public void MainButtonsShowCoinsAndTheTaskAlertThenFadeOut()
	{
		// The alert re-runs showMainBtns(true) each time, so the task mark is recomputed from the
		// prefs set just before it.
		Start((GameRecord.COINS, 7));
		Assert.Equal("7", Text("MainBtns/Coins/coinsText"));
		Assert.True(Active("MainBtns/TaskBtn/Tanhao"));
		string today = DateTime.Now.ToString("yyyyMMdd");
		Func<bool> alert = () =>
		{
			GameUI2d.Instance.showMainBtns(true);
			return Active("MainBtns/TaskBtn/Tanhao");
		};
		PlayerPrefs.SetString(GameRecord.SIGN_TIME, today);
		PlayerPrefs.SetInt(GameRecord.TASK_WATCH_AD, 2);
		Assert.False(alert());
		PlayerPrefs.SetString(GameRecord.TASK_TIME, today);
		Assert.True(alert());
		PlayerPrefs.SetInt(GameRecord.TASK_WATCH_AD, 1);
		PlayerPrefs.SetInt(GameRecord.ACHIEVEMENT_OWN_BALL, 10);
		Assert.True(alert());
		PlayerPrefs.SetInt(GameRecord.ACHIEVEMENT_OWN_BALL_GRADE, 1);
		Assert.False(alert());

		// Hiding fades out. The buttons are still active after 0.125 s and inactive after 0.25 s,
		// with the coins text alpha at 0.
		GameUI2d.Instance.showMainBtns(false);
		Wait(0.125f);
		Assert.True(Active("MainBtns"));
		Wait(0.125f);
		Assert.False(Active("MainBtns"));
		Assert.Equal(0f, Find("MainBtns/Coins/coinsText").GetComponent<Text>().color.a);
	}

	[Fact]
	public void HandHintMovesRightAndLeftThenBlinksAndStartsAgain()
	{
		// Baseline x is the position after 0.4375 s minus 100. The hand is at the baseline at
		// 0.9375 s and 90 further left at 1.6875 s. It is fully transparent at 2.9375 s, then
		// visible again at 5.25 s at the baseline plus 2.5.
		Start();
		Transform shou = Find("MainBtns/shou").transform;
		Wait(0.4375f);
		float x = shou.localPosition.x - 100;
		Wait(0.5f);
		Assert.Equal(x, shou.localPosition.x, 3);
		Wait(0.75f);
		Assert.Equal(x - 90, shou.localPosition.x, 3);
		Wait(1.25f);
		Assert.Equal(0f, shou.GetComponent<Image>().color.a);
		Wait(2.3125f);
		Assert.Equal(1f, shou.GetComponent<Image>().color.a);
		Assert.Equal(x + 2.5f, shou.localPosition.x, 3);
	}

	/// <summary>
	/// Renames the prefab clone to "Gift" so the "Gift/..." paths resolve, and steps one frame so
	/// the window's first frame has run.
	/// </summary>
	static GameObject OpenGiftWin()
	{
		GameObject win = GameObject.Instantiate(Resources.Load<GameObject>("prefab/win/GiftWin"), Scene.ui.transform);
		win.name = "Gift";
		EngineHost.Step(Scene.Frame);
		return win;
	}

	[Fact]
	public void GiftWindowOffersNoAfterThreeSecondsAndNoMovesOn()
	{
		// NO is still hidden 2.9375 s after opening and shows 0.0625 s later. Clicking it saves
		// level 2 and destroys the window; Unity's bool conversion on a destroyed object is false.
		Start();
		GameObject win = OpenGiftWin();
		Wait(2.9375f);
		Assert.False(Active("Gift/NOBtn"));
		Wait(0.0625f);
		Assert.True(Active("Gift/NOBtn"));
		Click("Gift/NOBtn");
		Assert.Equal(2, PlayerPrefs.GetInt(GameRecord.LEVELID));
		Assert.False(win);
	}

	[Fact]
	public void OpeningTheGiftGivesAnUnownedSkinAndMovesOnOnceAllAreOwned()
	{
		// The first two gift skins are seeded as owned, so opening must grant skins[2], select it,
		// show its sprite and change the title.
		string[] skins = ConfigMsg.Instance.GiftSkins;
		Start((skins[0], 1), (skins[1], 1));
		OpenGiftWin();
		Click("Gift/OpenGiftBtn");
		Assert.Equal(1, PlayerPrefs.GetInt(skins[2]));
		Assert.Equal(skins[2], PlayerPrefs.GetString(GameRecord.CURRENT_PLAYER));
		Assert.Equal(skins[2], Find("Gift/OpenGift/Skin").GetComponent<Image>().overrideSprite.name);
		Assert.Equal(LocalizationManager.Instance.GetValue("Congratulations"), Text("Gift/TitleText"));
		// Once the gift has been opened, NO stays hidden past the 3 s mark.
		Wait(3.5f);
		Assert.False(Active("Gift/NOBtn"));
		Click("Gift/OKBtn");
		Assert.Equal(2, PlayerPrefs.GetInt(GameRecord.LEVELID));

		// Going by the test name, every gift skin is owned now, so the open button saves level 3
		// at once and destroys the window.
		GameObject win = OpenGiftWin();
		Click("Gift/OpenGiftBtn");
		Assert.Equal(3, PlayerPrefs.GetInt(GameRecord.LEVELID));
		Assert.False(win);
	}

	[Fact]
	public void LanguageTableFollowsTheUiCulture()
	{
		// Under zh-CN the table gives the Chinese text. Under fr-FR it gives English. The English
		// instance keeps its table after the culture is restored, so the table is fixed when the
		// instance is built. An unknown key returns null.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
		Assert.Equal("跳过本关", new LocalizationManager().GetValue("SkipLevel"));
		CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
		LocalizationManager english = new LocalizationManager();
		CultureInfo.CurrentUICulture = culture;
		Assert.Equal("Skip level", english.GetValue("SkipLevel"));
		Assert.Null(english.GetValue("Missing"));
	}

	/// <summary>
	/// Unity's clip-space transform: projection applied after world-to-camera.
	/// </summary>
	static Matrix4x4 ViewProjection(Camera camera) => camera.projectionMatrix * camera.worldToCameraMatrix;

	/// <summary>
	/// Compares all 16 entries, row i/4 and column i%4, to three decimal places.
	/// </summary>
	static void Near(Matrix4x4 expected, Matrix4x4 actual)
	{
		for (int i = 0; i < 16; i++)
			Assert.Equal(expected[i / 4, i % 4], actual[i / 4, i % 4], 3);
	}

	[Fact]
	public void MotionBlurSendsThePreviousViewProjectionAndTheInverseOfTheCurrent()
	{
		// Depth texture mode follows the component: Depth while enabled, None once disabled.
		Start();
		Camera camera = Camera.main;
		MotionBlur blur = camera.GetComponent<MotionBlur>();
		Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);
		Matrix4x4 before = ViewProjection(camera);
		camera.transform.localPosition = new Vector3(1, 3, -10);
		Assert.Contains("Blit through", Log(camera.Render));
		// Reads the private "material" field by reflection to inspect what was sent to the shader.
		Material material = (Material)typeof(MotionBlur).GetField("material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(blur);
		Assert.Equal(0.5f, material.GetFloat("_BlurSize"));
		// After a render, _PreViewMatrix is the view-projection from before the camera moved. The
		// inverse matrix times the current view-projection gives identity.
		Near(before, material.GetMatrix("_PreViewMatrix"));
		Near(Matrix4x4.identity, material.GetMatrix("_CurViewInserseMatrix") * ViewProjection(camera));
		before = ViewProjection(camera);
		camera.transform.localPosition = new Vector3(2, 3, -10);
		camera.Render();
		// A second render shifts the previous matrix forward by one step.
		Near(before, material.GetMatrix("_PreViewMatrix"));

		blur.enabled = false;
		Assert.Equal(DepthTextureMode.None, camera.depthTextureMode);
		blur.enabled = true;
		// With no shader the effect logs a plain copy blit instead.
		blur.shader = null;
		Assert.Contains("Blit copy", Log(camera.Render));
	}

	[Fact]
	public void MusicLoopsAndSoundsPlayOnTheSourcesTheyName()
	{
		// The static import gives direct access to _SoundSource and _SoundSource1.
		Start();
		AudioSource back = GameObject.Find("Music").GetComponent<AudioSource>();
		Assert.True(back.loop && back.isPlaying);
		Assert.Equal("bg", back.clip.name);
		MusicManger music = MusicManger.Get(Scene.ui);
		music.PlaySound("music/button");
		Assert.True(_SoundSource1.isPlaying);
		Assert.Equal("button", _SoundSource1.clip.name);
		music.PlayPitch("music/button", 2, _SoundSource);
		Assert.Equal(2f, _SoundSource.pitch);
		music.StopSound();
		Assert.False(_SoundSource.isPlaying);
		Assert.Contains("UI: one shot button", Log(() => music.PlayOneShot("music/button")));
		// With SOUND at 0, each play logs a muted variant. Mute is cleared before each call to
		// show that the call itself sets it again.
		PlayerPrefs.SetInt(GameRecord.SOUND, 0);
		Assert.Contains("play button muted", Log(() => MusicManger.Get(Scene.ui).PlaySound("music/button")));
		_SoundSource1.mute = false;
		Assert.Contains("shot button muted", Log(() => music.PlayOneShot("music/button")));
		_SoundSource1.mute = false;
		music.PlaySound1("music/button");
		Assert.True(_SoundSource1.mute);
	}

	[Fact]
	public void ObstacleFallsWhenABallHitsItUnlessSlowAfterGameOver()
	{
		// The obstacle starts idling in a loop and its position changes over time.
		Start();
		GameObject obstacle = GameObject.Find("Obstacle");
		Animation animation = obstacle.GetComponent<Animation>();
		Rigidbody body = obstacle.GetComponent<Rigidbody>();
		Assert.True(animation.IsPlaying("idle"));
		Assert.Equal(WrapMode.Loop, animation.wrapMode);
		Vector3 at = obstacle.transform.localPosition;
		Wait(0.25f);
		Assert.NotEqual(at, obstacle.transform.localPosition);
		// A hit from a plain "wall" collider comes before the slow hit checked below.
		obstacle.SendMessage("OnCollisionEnter", new Collision(new GameObject("wall").AddComponent<Collider>()));
		game.Instance.State = game.gameState.over;
		// After game over, a 0.5 hit keeps idle and leaves gravity off. A hit of 5 switches to a
		// single "hit" clip and turns gravity on, and the position stays fixed over the next 0.5
		// s.
		Scene.Hit(obstacle, 0.5f);
		Assert.True(animation.IsPlaying("idle"));
		Assert.False(body.useGravity);

		Scene.Hit(obstacle, 5);
		Assert.True(animation.IsPlaying("hit"));
		Assert.Equal(WrapMode.Once, animation.wrapMode);
		Assert.True(body.useGravity);
		at = obstacle.transform.localPosition;
		Wait(0.5f);
		Assert.Equal(at, obstacle.transform.localPosition);
	}
}
