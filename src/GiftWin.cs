/*
 * A popup that gives a random unowned skin in return for a rewarded ad. Start binds the buttons,
 * fills in the localized labels and schedules NOBtn to appear through DelayToInvoke. Choosing
 * NOBtn or OKBtn advances the game and destroys the popup. OpenGiftBtn shows the ad, and its
 * reward callback cancels the pending NOBtn reveal before OpenGift grants a skin and switches the
 * popup to its result view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftWin : MonoBehaviour 
{
	void Start ()
	{
		foreach (var item in transform.GetComponentsInChildren<Button>(true))
		{
			UIEventListener.Get(item.gameObject).onClick = onClick;
		}

		foreach (var item in transform.GetComponentsInChildren<Text>(true))
		{
			if(item.name == "OpenGiftBtnText")
			{
				item.text = LocalizationManager.Instance.GetValue("OpenGiftBtn");
			}
			else if(item.name == "NOBtnText")
			{
				item.text = LocalizationManager.Instance.GetValue("NoThanks");
			}
			else if(item.name == "TitleText")
			{
				item.text = LocalizationManager.Instance.GetValue("GiftTitle");
			}
			else if(item.name == "DescText")
			{
				item.text = LocalizationManager.Instance.GetValue("GiftDesc");
			}
			else if(item.name == "OKBtnText")
			{
				item.text = LocalizationManager.Instance.GetValue("Accept");
			}
		}

		// The button appears only if this coroutine runs to the end. StopAllCoroutines in the ad
		// callback cancels it once the gift is opened.
		StartCoroutine(CommenApi.DelayToInvoke(()=>{
			transform.Find("NOBtn").gameObject.SetActive(true);
		},3));
	}
	void Update () 
	{
	}

	public void onClick(GameObject go , UnityEngine.EventSystems.PointerEventData ed)
	{
		string name = go.name;
		switch(name)
		{
			case "NOBtn":
			case "OKBtn":
				{
					game.Instance.gameNext();
					Destroy(gameObject);
				}
				break;
			case "OpenGiftBtn":
				{
					TpTTAd.GetInstance().ShowRewardAd("OpenGiftBtn", () =>
					{
						StopAllCoroutines();
						OpenGift();
					});
				}
				break;
		}
	}
	public void OpenGift()
	{
		string[] skins = ConfigMsg.Instance.GiftSkins;
		List<int> list = new List<int>();
		// Ownership is stored per skin name as a PlayerPrefs int, with 0 (the default) meaning not
		// owned.
		for (int i = 0; i < skins.Length; i++)
		{
			int count = PlayerPrefs.GetInt(skins[i],0);
			if(count == 0)
			{
				list.Add(i);
			}
		}
		// When every gift skin is already owned, the popup behaves like a close: the game advances
		// and no reward is shown.
		if(list.Count == 0)
		{
			game.Instance.gameNext();
			Destroy(gameObject);
		}
		else
		{
			// The integer Range excludes its maximum, so index is 0 to Count-1. Example: if skins
			// 1 and 3 are unowned, list is [1, 3] and either one is picked.
			int index = UnityEngine.Random.Range(0,list.Count);
			string skin = skins[list[index]];
			// The skin is marked owned and becomes the current player skin immediately.
			PlayerPrefs.SetInt(skin,1);
			PlayerPrefs.SetString(GameRecord.CURRENT_PLAYER,skin);
			
			transform.Find("OpenGiftBtn").gameObject.SetActive(false);
			transform.Find("Anim").gameObject.SetActive(false);
			transform.Find("OpenGift").gameObject.SetActive(true);
			transform.Find("NOBtn").gameObject.SetActive(false);
			transform.Find("OKBtn").gameObject.SetActive(true);
			transform.Find("DescText").gameObject.SetActive(false);
			transform.Find("TitleText").GetComponent<Text>().text = LocalizationManager.Instance.GetValue("Congratulations");
			GameObject effObj = Resources.Load<GameObject>("prefab/effect/openGift");
			// The effect is optional. If the prefab fails to load, the popup still shows the skin.
			if(effObj)
			{
				GameObject go = Instantiate(effObj,transform);
				go.transform.localPosition = new Vector3(0,220,-200);
				go.transform.localEulerAngles = Vector3.zero;
				CommenApi.SetLayer(go.transform,gameObject.layer);
			}
			Sprite sp = (Sprite)Resources.Load("tex/skin/" + skin, typeof(Sprite));
			Image img = transform.Find("OpenGift/Skin").GetComponent<Image>();
			img.overrideSprite = sp;
			img.SetNativeSize();

			// Reports one skin granted, as a virtual-currency analytics event.
			CommenApi.LogEventVirtualCurrency("礼盒皮肤",1,"皮肤");
		}
	}
}
