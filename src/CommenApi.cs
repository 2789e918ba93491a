using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Helpers that the HUD and the windows share.
/// </summary>
public class CommenApi
{
	public static CommenApi Instance { get; } = new CommenApi();

	public T LoadWin<T>(string path, Transform parent) where T : Component
	{
		GameObject go = GameObject.Instantiate(Resources.Load<GameObject>(path), parent);
		return go.GetComponent<T>();
	}

	/// <summary>
	/// Fades every image and text under go to alpha, then calls onComplete.
	/// </summary>
	public static void DoFade(GameObject go, float alpha, float seconds, float delay, Action onComplete)
	{
		foreach (var item in go.GetComponentsInChildren<Graphic>(true))
		{
			item.DOFade(alpha, seconds).SetDelay(delay);
		}
		DOTween.Sequence().AppendInterval(delay + seconds).OnComplete(onComplete);
	}

	public static IEnumerator DelayToInvoke(Action action, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	public static void SetLayer(Transform tran, int layer)
	{
		tran.gameObject.layer = layer;
		for (int i = 0; i < tran.childCount; i++)
		{
			SetLayer(tran.GetChild(i), layer);
		}
	}

	public static void Review()
	{
		Application.OpenURL("market://details?id=" + Application.identifier);
	}

	// There is no analytics SDK, so its events go to the log.
	public static void LogEventInit()
	{
		Debug.Log("LogEventInit");
	}

	public static void LogEventVirtualCurrency(string name, int amount, string type)
	{
		Debug.Log("LogEventVirtualCurrency " + name + " " + amount + " " + type);
	}
}
