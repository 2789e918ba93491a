// The start: does the Unity player's part for the game's scripts and no more. It builds the scene,
// steps frames, and reads the commands that README.md lists from standard input, printing after
// each what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The scene as Unity would load it: the cameras, the HUD, the music, the game, a ball
/// and an obstacle, with the fields that its inspector sets.
/// </summary>
public static class Scene
{
	/// <summary>
	/// One frame lasts a sixteenth of a second, and the wait command turns seconds into a count of
	/// these, so wait 1 means 16 frames.
	/// </summary>
	public const float Frame = 0.0625f;
	public static GameObject ui, ball;
	public static GameObject[] roots;

	public static void Build()
	{
		// The MainCamera tag is how Camera.main finds this camera, which the render command moves
		// and draws.
		GameObject mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
		mainCamera.transform.localPosition = new Vector3(0, 3, -10);
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<MotionBlur>().shader = Shader.Find("Hidden/MotionBlur");

		GameObject uiCamera = new GameObject("UICamera");
		ui = GameObject.Instantiate(Resources.Load<GameObject>("prefab/UI"));
		ui.name = "UI";
		ui.GetComponent<GameUI2d>().UICamera = uiCamera.AddComponent<Camera>();

		GameObject music = new GameObject("Music");
		MusicManger.Get(music, true).PlayMusic("music/bg");

		ball = new GameObject("ball");
		ball.AddComponent<Collider>();
		ball.AddComponent<Rigidbody>();
		GameObject gameObject = new GameObject("game");
		gameObject.AddComponent<game>().ball = ball.AddComponent<Ball>();

		GameObject obstacle = new GameObject("Obstacle");
		obstacle.transform.localPosition = new Vector3(-2, 0, 6);
		Animation animation = obstacle.AddComponent<Animation>();
		animation.AddClip(new AnimationClip(), "idle");
		animation.AddClip(new AnimationClip(), "hit");
		obstacle.AddComponent<Rigidbody>().useGravity = false;
		// The obstacle runs from its start at x -2 to x 2 and back, two seconds each way, without
		// end, since -1 loops gives an endless length.
		DOTweenPath path = obstacle.AddComponent<DOTweenPath>();
		path.wps.Add(new Vector3(2, 0, 6));
		path.duration = 2;
		path.loops = -1;
		path.loopType = LoopType.Yoyo;
		ObstacleControler controler = obstacle.AddComponent<ObstacleControler>();
		controler.idleAnim = "idle";
		controler.shoujiAnim = "hit";

		// Snapshots cover only what hangs under these roots; a prefab that the load command adds
		// goes under UI and so is printed too.
		roots = new[] { mainCamera, uiCamera, ui, music, ball, gameObject, obstacle };
		// This first frame runs every script's Start before Main takes its baseline snapshot, so
		// the first diff shows only what a command changed.
		EngineHost.Step(Frame);
	}

	/// <summary>
	/// The ball, at speed, hits target.
	/// </summary>
	public static void Hit(GameObject target, float speed)
	{
		// The velocity is set before the message so that a collision handler reading the ball's
		// speed sees the new value.
		ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, speed);
		target.SendMessage("OnCollisionEnter", new Collision(ball.GetComponent<Collider>()));
	}
}

public static class Program
{
	public static void Main()
	{
		// Invariant culture makes float.Parse and the printed numbers use a dot, whatever the
		// machine's settings.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scene.Build();
		Dictionary<string, string> before = Snapshot();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// The padding makes words[1] to words[3] exist for every command: render alone gives 4
			// words and render 1 2 3 gives 7, which is what the length test under render tells
			// apart.
			string[] words = (line + " 0 0 0").Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// The second word is read as a slash path from a root for click, hit and print; other
			// commands look it up too and ignore the result.
			GameObject target = GameObject.Find(words[1]);
			Console.WriteLine("> " + line);
			switch (words[0])
			{
				case "click" when target != null:
					EngineHost.Click(target);
					break;
				case "wait":
					// The loop stops above 1, so it steps one frame fewer than asked and the step
					// after the switch adds the last: wait 0.5 rounds to 8, giving 7 frames here
					// and 1 below.
					for (int i = (int)Math.Round(float.Parse(words[1]) / Scene.Frame); i > 1; i--)
						EngineHost.Step(Scene.Frame);
					break;
				case "hit" when target != null:
					Scene.Hit(target, float.Parse(words[2]));
					break;
				case "load":
					GameObject.Instantiate(Resources.Load<GameObject>(words[1]), Scene.ui.transform);
					break;
				case "render":
					if (words.Length > 6) // X Y Z given
						Camera.main.transform.localPosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
					Camera.main.Render();
					break;
				case "print" when target != null:
					foreach (var item in Snapshot(target.transform, words[1]))
						Console.WriteLine("  " + item.Key + ": " + item.Value);
					// print, prefs and unknown input skip the frame step and the diff, so they
					// take no game time.
					continue;
				case "prefs":
					foreach (var item in PlayerPrefs.saved)
						Console.WriteLine("  " + item.Key + " = " + item.Value);
					continue;
				default:
					Console.WriteLine("  no such command or object");
					continue;
			}
			// Each acting command is followed by one frame, so new objects get their Start and
			// tweens move before the diff is taken.
			EngineHost.Step(Scene.Frame);
			Dictionary<string, string> after = Snapshot();
			// The union of keys lists objects that appeared as well as those that left, which
			// print as gone; values are compared as strings.
			foreach (string key in after.Keys.Union(before.Keys).Where(key => after.GetValueOrDefault(key) != before.GetValueOrDefault(key)))
				Console.WriteLine("  " + key + ": " + after.GetValueOrDefault(key, "gone"));
			before = after;
		}
	}

	/// <summary>
	/// Flattens every root's tree into path and state, with PlayerPrefs under a prefs/ prefix so
	/// they cannot meet an object path; siblings with the same name share a key and the last one
	/// walked wins.
	/// </summary>
	static Dictionary<string, string> Snapshot()
	{
		Dictionary<string, string> all = new Dictionary<string, string>();
		foreach (var item in Scene.roots.SelectMany(root => Snapshot(root.transform, root.name)))
			all[item.Key] = item.Value;
		foreach (var item in PlayerPrefs.saved)
			all["prefs/" + item.Key] = item.Value.ToString();
		return all;
	}

	static IEnumerable<KeyValuePair<string, string>> Snapshot(Transform tran, string path)
	{
		GameObject go = tran.gameObject;
		Graphic graphic = go.GetComponent<Graphic>();
		Rigidbody rigidbody = go.GetComponent<Rigidbody>();
		// An inactive object at the origin with half alpha gives inactive (0.0, 0.0, 0.0) alpha
		// 0.5; alpha shows only below 1, and gravity only for a rigidbody that uses it.
		string state = (go.activeSelf ? "" : "inactive ") + tran.localPosition
			+ (graphic != null && graphic.color.a < 1 ? " alpha " + graphic.color.a.ToString("F1") : "")
			+ (graphic is Text text ? " \"" + text.text + "\"" : "")
			+ (rigidbody != null && rigidbody.useGravity ? " gravity" : "");
		yield return new KeyValuePair<string, string>(path, state);
		// Depth first, each parent before its children, and the children in their order.
		foreach (Transform child in Enumerable.Range(0, tran.childCount).Select(tran.GetChild))
		{
			foreach (var item in Snapshot(child, path + "/" + child.name))
				yield return item;
		}
	}
}
