// Stand-in for DOTween (DG.Tweening), which can't be had here: only what the game's scripts call.
// Tweens really run over the frames that EngineHost.Step ticks; each plays at once and takes its
// start value when it starts, as DOTween's do by default.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum LoopType
	{
		Restart,
		Yoyo,
	}

	public enum Ease
	{
		OutQuad,
		Linear,
	}

	public class Tween
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool playing = true, killed, started;
		Action onComplete;

		// The whole length with its loops; endless for -1 loops.
		internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;
		public Tween SetLoops(int loops, LoopType loopType) => Set(() => (this.loops, this.loopType) = (loops, loopType));
		public Tween SetEase(Ease ease) => Set(() => this.ease = ease);
		public Tween SetDelay(float delay) => Set(() => this.delay = delay);
		public Tween OnComplete(Action action) => Set(() => onComplete = action);
		public void Restart() => (elapsed, playing) = (0, true);
		public void Pause() => playing = false;

		Tween Set(Action set)
		{
			set();
			return this;
		}

		internal void Tick(float seconds)
		{
			if (!playing || killed || (elapsed += seconds) < delay)
				return;
			Goto(elapsed - delay);
			if (elapsed - delay >= Full)
			{
				killed = true;
				onComplete?.Invoke();
			}
		}

		internal void Goto(float time)
		{
			int loop = duration > 0 ? (int)(time / duration) : 0;
			float p = duration > 0 ? time / duration - loop : 1;
			if (loops >= 0 && loop >= loops)
				(loop, p) = (loops - 1, 1);
			Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p);
		}

		internal virtual void Apply(float p)
		{
		}
	}

	public class Tweener : Tween
	{
		Func<float> getter;
		Action<float> setter;
		float from, to;

		internal Tweener(object target, Func<float> getter, Action<float> setter, float to, float duration)
		{
			(this.target, this.getter, this.setter, this.to, this.duration) = (target, getter, setter, to, duration);
			DOTween.tweens.Add(this);
		}

		internal override void Apply(float p)
		{
			if (!started)
				(from, started) = (getter(), true);
			setter(from + (to - from) * (ease == Ease.Linear ? p : p * (2 - p)));
		}
	}

	public class Sequence : Tween
	{
		List<(float at, Tween tween)> items = new List<(float, Tween)>();

		public Sequence Append(Tween tween)
		{
			DOTween.tweens.Remove(tween);
			items.Add((duration, tween));
			duration += tween.Full;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		// The tweens that the sequence has not reached yet are rewound, last first, so that a
		// restart shows the start; the others are moved, each to its own time.
		internal override void Apply(float p)
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				if (p * duration < items[i].at && items[i].tween.started)
					items[i].tween.Goto(0);
			}
			foreach ((float at, Tween tween) in items.FindAll(item => p * duration >= item.at))
				tween.Goto(p * duration - at);
		}
	}

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween>();

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			tweens.Add(s);
			return s;
		}

		internal static void Tick(float seconds)
		{
			new List<Tween>(tweens).ForEach(t => t.Tick(seconds));
			tweens.RemoveAll(t => t.killed);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) => new Tweener(target, () => target.localPosition.x, x => target.localPosition.x = x, endValue, duration);
		public static Tweener DOFade(this Graphic target, float endValue, float duration) => new Tweener(target, () => target.color.a, a => target.color.a = a, endValue, duration);
		// Kills the tweens whose target is this component.
		public static void DOKill(this Component target) => DOTween.tweens.FindAll(t => t.target == target).ForEach(t => t.killed = true);
	}

	/// <summary>
	/// Moves its object from where it starts through the waypoints wps, each leg taking an equal
	/// share of duration.
	/// </summary>
	public class DOTweenPath : MonoBehaviour
	{
		public List<Vector3> wps = new List<Vector3>();
		public float duration = 1f;
		public int loops = 1;
		public LoopType loopType;

		void Start()
		{
			Vector3 start = transform.localPosition;
			new Tweener(this, () => 0, p =>
			{
				float s = p * wps.Count;
				int i = Math.Min((int)s, wps.Count - 1);
				Vector3 a = i == 0 ? start : wps[i - 1];
				transform.localPosition = a + (wps[i] - a) * (s - i);
			}, 1, duration).SetLoops(loops, loopType).SetEase(Ease.Linear);
		}
	}
}
