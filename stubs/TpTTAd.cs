// Stand-in for the ad SDK wrapper TpTTAd, which can't be had here. It shows no ad: it logs the
// request and reports the rewarded ad watched to the end.
using System;
using UnityEngine;

public class TpTTAd
{
	static TpTTAd instance = new TpTTAd();

	public static TpTTAd GetInstance()
	{
		return instance;
	}

	public void ShowRewardAd(string place, Action onReward)
	{
		Debug.Log("reward ad " + place + " watched");
		onReward();
	}
}
