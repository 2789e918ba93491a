/*
 * Obstacle behaviour. At Start it takes the Animation from m_obj if set, otherwise from itself,
 * and loops idleAnim when that clip exists. When a collider whose name contains "ball" hits it, it
 * plays the hit clip once, stops any DOTweenPath movement and turns on gravity so the obstacle
 * falls.
 */
using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class ObstacleControler : MonoBehaviour
{
	public enum ItemType
	{
		None,
		Coin,
		Key,
		Iron,
		Human,
		Floor,
		Net,
		Snow,
		Water,
		Wood,
	}
	public GameObject m_obj;
	public ItemType Type;
	private Animation anim;
	public string idleAnim;
	public string shoujiAnim;
	void Awake ()
	{
	}
	
	void Start()
	{
		if(m_obj == null)
		{
			anim = GetComponent<Animation>();
		}
		else
		{
			anim = m_obj.GetComponent<Animation>();
		}
		
		if(anim != null && !string.IsNullOrEmpty(idleAnim) && anim.GetClip(idleAnim))
		{
			anim.wrapMode = WrapMode.Loop;
			anim.Play(idleAnim);
		}
	}
	void Update ()
	{
	}

	/// <summary>
	/// Keeps the hit animation to a single play for this obstacle's lifetime.
	/// </summary>
	bool shouji = false;
	
	void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.name.Contains("ball"))
		{
			// Ignored only when both hold: the ball is slower than 1 and the game is over.
			if (game.Instance.ball.velocity() < 1f && game.Instance.State == game.gameState.over)
			{
				return;
			}
	
			if(anim != null && !string.IsNullOrEmpty(shoujiAnim)
				&& anim.GetClip(shoujiAnim) && !shouji)
			{
				anim.wrapMode = WrapMode.Once;
				anim.CrossFade(shoujiAnim);
				shouji = true;
			}

			DOTweenPath tween = GetComponent<DOTweenPath>();
			if(tween)
			{
				tween.DOKill();
			}

			Rigidbody rb = GetComponent<Rigidbody>();
			if(rb!=null)
            {
				rb.useGravity = true;
			}
		}
	}
	void OnCollisionExit(Collision collision)
	{
	}
	void OnCollisionStay(Collision collision)
	{
	}
}
