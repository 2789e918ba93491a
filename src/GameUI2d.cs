using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GameUI2d : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it is null until this component has woken. A second GameUI2d would
	/// overwrite it.
	/// </summary>
	static private GameUI2d instance;
	public static GameUI2d Instance
	{
		get { return instance; }
		private set { instance = value; }
	}

	GameObject coverObj;
	Transform LevelTran;
	Transform CoinsTran;
	Text CoinsText;

	void Awake ()
	{
		Instance = this;

		LevelTran = transform.Find("Level");
		CoinsTran = transform.Find("Coins");
		// The true argument includes inactive children, so the text is found even while the Coins
		// panel starts hidden.
		CoinsText = CoinsTran.GetComponentInChildren<Text>(true);
	}
	public Camera UICamera;
	void Start ()
	{
		CommenApi.LogEventInit();
		coverObj = transform.Find("coverObj").gameObject;
		foreach (var item in transform.GetComponentsInChildren<Button>(true))
		{
			// Plain assignment replaces any handler already on that button, so onClick becomes the
			// only click action for each one.
			UIEventListener.Get(item.gameObject).onClick = onClick;
		}

		// The default of 1 means "on" when nothing was stored. The "close" overlay shows only for
		// a stored 0.
		int vibrate = PlayerPrefs.GetInt(GameRecord.VIBRATE,1);
		transform.Find("MainBtns/SetBtn/Obj/VibrateBtn/close").gameObject.SetActive(vibrate==0);

		int sound = PlayerPrefs.GetInt(GameRecord.SOUND,1);
		transform.Find("MainBtns/SetBtn/Obj/SoundBtn/close").gameObject.SetActive(sound==0);

		foreach (var item in transform.GetComponentsInChildren<Text>(true))
		{
			if(item.name=="SkipBtnText")
			{
				item.text=LocalizationManager.Instance.GetValue("SkipLevel");
			}
		}
	}
	void Update ()
	{
	}

	public void onClick(GameObject go , PointerEventData ed)
	{
		// This runs before the switch, so every button clicks, even the ones with no case. For
		// SoundBtn it checks the setting as it was before the toggle below.
		playSound("music/button");
		string name = go.name;
		switch(name)
		{
			case "SetBtn":
			{
				var obj = go.transform.Find("Obj");
				obj.gameObject.SetActive(!obj.gameObject.activeSelf);
			}
				break;
			case "VibrateBtn":
			{
				// (x + 1) % 2 flips 1 to 0 and 0 to 1. Any other stored value, such as 2, becomes
				// 1.
				int r = (PlayerPrefs.GetInt(GameRecord.VIBRATE, 1) + 1) % 2;
				PlayerPrefs.SetInt(GameRecord.VIBRATE, r);
				go.transform.Find("close").gameObject.SetActive(r == 0);
			}
				break;
			case "SoundBtn":
			{
				int r = (PlayerPrefs.GetInt(GameRecord.SOUND, 1) + 1) % 2;
				PlayerPrefs.SetInt(GameRecord.SOUND, r);
				go.transform.Find("close").gameObject.SetActive(r == 0);
			}
				break;
			case "ReviewBtn":
			{
				CommenApi.Review();
			}
				break;
			case "NOADSBtn":
				break;
			case "RebuyBtn":
				break;
			case "SkinBtn":
				{
					CommenApi.Instance.LoadWin<SkinWin>("prefab/win/SkinWin", transform);
				}
				break;
			case "BallBtn":
				{
					CommenApi.Instance.LoadWin<BallWin>("prefab/win/BallWin", transform);
				}
				break;
			case "TaskBtn":
				{
					CommenApi.Instance.LoadWin<SignWin>("prefab/win/SignWin", transform);
				}
				break;
			case "SkipBtn":
				{
					// The level is skipped only inside the reward callback, after the ad grants
					// its reward.
					TpTTAd.GetInstance().ShowRewardAd("Jumpover", () =>
					{
						game.Instance.gameSkipLevel();
					});
				}
				break;
		}
	}

	public void UpdateLevel(int level,int sepLevel,int sepLevelCount)
	{
		
		// Type 100 levels hide the progress bar entirely and skip all layout below.
		if(game.Instance.leveldata.Type==100)
		{
			LevelTran.gameObject.SetActive(false);
			return;
		}
		else
		{
			LevelTran.gameObject.SetActive(true);
		}
		Transform dot = LevelTran.Find("Dot");
		Transform sep = LevelTran.Find("Sep");

		Transform line = LevelTran.Find("Line");
		Transform current = LevelTran.Find("Current");
		Transform next = LevelTran.Find("Next");

		// The end markers sit 70 units past the outermost dot. Example: sepLevelCount 5 gives
		// (1-5)*0.5*60 - 70 = -190, so the line is 380 wide, Current is at x -190 and Next at x
		// 190, and the dots below land at -120, -60, 0, 60 and 120.
		float offx = (1-sepLevelCount) * 0.5f * 60f - 70f;

		line.GetComponent<RectTransform>().sizeDelta = new Vector2(-offx * 2f , 4);
		current.localPosition = new Vector3(offx,0,0);
		next.localPosition = new Vector3(-offx,0,0);

		// Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
		// runs and indexing by i reaches every old dot.
		for (int i = 0; i < sep.childCount; i++)
		{
			Destroy(sep.GetChild(i).gameObject);
		}

		for (int i = 0; i < sepLevelCount; i++)
		{
			GameObject go = GameObject.Instantiate(dot.gameObject,sep);
			go.SetActive(true);
			offx = (i-(sepLevelCount-1)*0.5f)*60f;
			go.transform.localPosition = new Vector3(offx,0,0);
			go.layer = gameObject.layer;
			go.name = i.ToString();
			// For dots before sepLevel-1, all children stay visible. The dot at sepLevel-1 hides
			// child 2, and later dots hide children 1 and 2. Example: sepLevel 3 of 5 leaves dots
			// 0 and 1 full, dot 2 partial, and dots 3 and 4 bare.
			if(i == sepLevel-1)
			{
				go.transform.GetChild(2).gameObject.SetActive(false);
			}
			else if( i >= sepLevel)
			{
				go.transform.GetChild(1).gameObject.SetActive(false);
				go.transform.GetChild(2).gameObject.SetActive(false);
			}
		}
		
		foreach (var text in LevelTran.GetComponentsInChildren<Text>(true))
		{
			if(text.name == "CurrentLevel")
			{
				text.text=level.ToString();
			}
			else if(text.name == "NextLevel")
			{
				text.text=(level+1).ToString();
			}
		}
	}
	/// <summary>
	/// Shown in place of the stored COINS total while a Type 100 level is active.
	/// </summary>
	public int coinsTempCount;
	public void UpdateCoins(bool show)
	{
		CoinsTran.gameObject.SetActive(show);
		if(show)
		{
			if(game.Instance.leveldata.Type==100)
			{
				CoinsText.text = coinsTempCount.ToString();
				return;
			}
			int count = PlayerPrefs.GetInt(GameRecord.COINS,0);
			CoinsText.text = count.ToString();
		}
	}
	public void UpdatePlayCount(bool show)
	{
		Transform tran = transform.Find("PlayCount");
		tran.gameObject.SetActive(show);
		if(show)
		{
			for (int i = 0; i < tran.childCount; i++)
			{
				// Each marker whose index is below playBallCount hides its second child. Example:
				// playBallCount 2 with 5 markers hides it on markers 0 and 1 and shows it on 2 to
				// 4.
				if(i<game.Instance.playBallCount)
				{
					tran.GetChild(i).GetChild(1).gameObject.SetActive(false);
				}
				else
				{
					tran.GetChild(i).GetChild(1).gameObject.SetActive(true);
				}
			}
		}
	}
	private Sequence shouSequence;
	public void showMainBtns(bool show)
	{
		Transform tran = transform.Find("MainBtns");
		if(show)
		{
			tran.gameObject.SetActive(true);
			tran.Find("Coins/coinsText").GetComponent<Text>().text = PlayerPrefs.GetInt(GameRecord.COINS,0).ToString();
			if(SignWin.IsCanSign() ||SignWin.IsTaskCanClaim() || SignWin.IsAchievementCanClaim())
			{
				tran.Find("TaskBtn/Tanhao").gameObject.SetActive(true);
			}
			else
			{
				tran.Find("TaskBtn/Tanhao").gameObject.SetActive(false);
			}
			// The hand position and tween are built only on the first show, from the ball's
			// position at that moment. Later shows just restart the same sequence.
			if(shouSequence == null)
			{		
				Transform shou = transform.Find("MainBtns/shou");
				// Maps the ball from the main camera into viewport space, then out through
				// UICamera, so the hand sits over the ball on the UI layer. The skin-dependent
				// offset is then applied in local units.
				Vector3 pos = Camera.main.WorldToViewportPoint(game.Instance.ball.transform.position);
				shou.position = UICamera.ViewportToWorldPoint(pos);
				if(PlayerPrefs.GetString(GameRecord.CURRENT_PLAYER,"player01")=="player01")
                {
					shou.localPosition += new Vector3(25, -30, 0);
				}
				else
				{
					shou.localPosition += new Vector3(-10, -30, 0);
				}
				shouSequence = DOTween.Sequence();
				// The move targets are fixed from localPosition when this line runs. One cycle is
				// right and back (1 s), a 0.3 s pause, left and back (1 s), fade out (0.5 s), a 2
				// s wait and fade in (0.5 s), which totals 5.3 s and repeats forever.
				shouSequence.Append(shou.DOLocalMoveX(shou.localPosition.x + 100,0.5f).SetLoops(2,LoopType.Yoyo).SetEase(Ease.Linear))
				.AppendInterval(0.3f)
				.Append(shou.DOLocalMoveX(shou.localPosition.x - 100,0.5f).SetLoops(2,LoopType.Yoyo).SetEase(Ease.Linear))
				.Append(shou.GetComponent<Image>().DOFade(0,0.5f))
				.AppendInterval(2f)
				.Append(shou.GetComponent<Image>().DOFade(1,0.5f))
				.SetLoops(-1,LoopType.Restart);
			}
			else
			{
				shouSequence.Restart();
			}
			
			CommenApi.DoFade(tran.gameObject,1,0.2f,0,null);
		}
		else
		{
			// Pausing rather than killing keeps the sequence for the Restart above. The panel is
			// deactivated only after its 0.2 s fade finishes.
			if(shouSequence != null)
			{
				shouSequence.Pause();
			}
			CommenApi.DoFade(tran.gameObject,0,0.2f,0,()=>{
				tran.gameObject.SetActive(false);
			});
		}
	}
	public void showSkipBtn(bool show)
	{
		if(show)
		{
			// A level with Skip 0 never shows the button. Hiding always goes through, whether or
			// not game.Instance exists.
			if(game.Instance!=null)
			{
				if(game.Instance.leveldata.Skip==0)
				{
					return;
				}
			}
		}
		transform.Find("SkipBtn").gameObject.SetActive(show);
	}

	public void playSound(string path)
	{
		// The preference is checked on every call, so a toggle takes effect on the next sound.
		if (PlayerPrefs.GetInt(GameRecord.SOUND, 1) == 0)
		{
			return;
		}
		MusicManger.Get ( this.gameObject ).PlaySound(path);
	}
	public void PlayOneShot(string path)
	{
		if ( PlayerPrefs.GetInt ( GameRecord.SOUND , 1 ) == 0 )
		{
			return;
		}
		MusicManger.Get ( this.gameObject ).PlayOneShot(path);
	}

}
