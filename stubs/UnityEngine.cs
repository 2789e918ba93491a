// Stand-in for the Unity engine, which can't be had here: only the types and members that the
// game's scripts, the example and the tests call. It keeps a scene of GameObjects, calls the
// scripts' Awake, OnEnable, Start, Update and messages by name, runs coroutines and tweens, and
// steps a frame when EngineHost.Step is called. It draws nothing and plays no sound: renders
// and sounds go to the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;
		public HideFlags hideFlags;
		public virtual string name { get => objectName; set => objectName = value; }
		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static GameObject Instantiate(GameObject original, Transform parent = null)
		{
			GameObject go = original.Copy(parent);
			go.name = original.name + "(Clone)";
			go.Register();
			return go;
		}

		// As in Unity, the object goes at the end of the frame.
		public static void Destroy(Object o) => EngineHost.destroyQueue.Add(o);
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool asset;
		public int layer;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			// Every object here gets a RectTransform, which Unity gives only to UI objects.
			transform = new RectTransform { gameObject = this };
			components.Add(transform);
			if (!asset)
				scene.Add(this);
		}

		/// <summary>
		/// Only the flag changes: unlike Unity, activating calls no Awake or OnEnable at once and
		/// deactivating calls no OnDisable; scripts wake at the next Step.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy)
				return new T[0];
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			(c as MonoBehaviour)?.Wake();
			return c;
		}

		// Calls the method of that name on every script of this object, as Unity's messages do.
		public void SendMessage(string methodName, object value)
		{
			// A method that no component has is skipped silently, while Unity's SendMessage logs
			// an error by default when nothing receives it.
			foreach (Component c in components.ToArray())
				c.Call(methodName, value);
		}

		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/', 2);
			// Inactive objects are found too, unlike Unity's GameObject.Find, which returns only
			// active ones.
			Transform root = scene.FirstOrDefault(g => g.transform.parent == null && g.name == parts[0])?.transform;
			return (parts.Length == 1 ? root : root?.Find(parts[1]))?.gameObject;
		}

		internal GameObject Copy(Transform parent)
		{
			GameObject go = new GameObject(name, true) { layer = layer, tag = tag, activeSelf = activeSelf };
			go.transform.SetParent(parent);
			go.transform.localPosition = transform.localPosition;
			go.transform.localEulerAngles = transform.localEulerAngles;
			((RectTransform)go.transform).sizeDelta = ((RectTransform)transform).sizeDelta;
			foreach (Component c in components.Skip(1))
			{
				// The clone is shallow: a field that points at another object of the original
				// still points there, whereas Unity's Instantiate points such fields at the
				// matching copies.
				Component copy = c.MemberwiseCopy();
				copy.gameObject = go;
				copy.awoken = copy.started = false;
				go.components.Add(copy);
			}
			foreach (Transform child in transform.children)
				child.gameObject.Copy(go.transform);
			return go;
		}

		internal void Register()
		{
			foreach (Transform t in GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.asset = false;
				scene.Add(t.gameObject);
			}
			foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>(true))
				b.Wake();
		}
	}

	public class Component : Object
	{
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		internal Component MemberwiseCopy() => (Component)MemberwiseClone();

		internal void Call(string method, params object[] args)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && m.GetParameters().Length == args.Length)
				m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	// Positions only add up along the parents: nothing here rotates or scales.
	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localEulerAngles;
		public Transform parent { get; private set; }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		internal void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
				t = t?.children.FirstOrDefault(c => c.name == part);
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				bool changed = isEnabled != value;
				isEnabled = value;
				if (changed && awoken)
					Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal void Wake()
		{
			if (awoken || gameObject.asset || !gameObject.activeInHierarchy)
				return;
			awoken = true;
			Call("Awake");
			if (enabled)
				Call("OnEnable");
		}

		// As in Unity, the coroutine runs at once up to its first yield.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			if (c.Resume())
				EngineHost.coroutines.Add(c);
			return c;
		}

		public void StopAllCoroutines() => EngineHost.coroutines.RemoveAll(c => c.owner == this);
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wakeTime;

		internal bool Resume()
		{
			if (!routine.MoveNext())
				return false;
			// Any yield but WaitForSeconds resumes on the next Step; unlike Unity, a yielded
			// coroutine or other instruction is not waited for.
			wakeTime = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>
	/// The part that Unity's player plays: the example and the tests step frames and deliver clicks
	/// through it.
	/// </summary>
	public static class EngineHost
	{
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> destroyQueue = new List<Object>();

		public static void Step(float seconds)
		{
			Time.time += seconds;
			foreach (MonoBehaviour b in Live())
			{
				b.Wake();
				if (!b.started)
				{
					b.started = true;
					b.Call("Start");
				}
			}
			foreach (MonoBehaviour b in Live())
				b.Call("Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				// Coroutines of an inactive object pause here and go on when it is active again;
				// Unity stops them when the object is deactivated.
				if (coroutines.Contains(c) && c.owner.gameObject.activeInHierarchy && Time.time >= c.wakeTime && !c.Resume())
					coroutines.Remove(c);
			}
			DG.Tweening.DOTween.Tick(seconds);
			// Destroyed objects get no OnDisable or OnDestroy call, which Unity would make.
			foreach (GameObject go in destroyQueue)
			{
				go.transform.SetParent(null);
				foreach (Component k in go.GetComponentsInChildren<Component>(true))
					k.destroyed = k.gameObject.destroyed = true;
			}
			GameObject.scene.RemoveAll(g => g.destroyed);
			coroutines.RemoveAll(r => r.owner.destroyed);
			destroyQueue.Clear();
		}

		static MonoBehaviour[] Live() => GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();

		// A click on an active object reaches its click handlers, as the event system delivers it.
		public static void Click(GameObject go)
		{
			// Only handlers on this very object are called, with no raycast; Unity's event system
			// passes a click up to the nearest parent that handles it.
			if (!go.activeInHierarchy)
				return;
			foreach (IPointerClickHandler handler in go.components.OfType<IPointerClickHandler>().ToArray())
				handler.OnPointerClick(new PointerEventData());
		}

		// A new scene and clock, as when the player starts again.
		public static void Reset()
		{
			GameObject.scene.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			DG.Tweening.DOTween.tweens.Clear();
			Time.time = 0;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) => (this.x, this.y) = (x, y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 zero => new Vector3(0, 0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
	}

	// The products and the inverse are System.Numerics'; rows and columns read as in Unity.
	public struct Matrix4x4
	{
		System.Numerics.Matrix4x4 m;
		public static Matrix4x4 identity => new Matrix4x4(System.Numerics.Matrix4x4.Identity);
		public float this[int row, int column] => m[row, column];
		public Matrix4x4 inverse => new Matrix4x4(System.Numerics.Matrix4x4.Invert(m, out var i) ? i : default);
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4(a.m * b.m);
		public override string ToString() => m.ToString();
		Matrix4x4(System.Numerics.Matrix4x4 m) => this.m = m;
		public Matrix4x4(params float[] v) => m = new System.Numerics.Matrix4x4(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], v[12], v[13], v[14], v[15]);
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, aspect = 9f / 16f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public DepthTextureMode depthTextureMode;
		/// <summary>
		/// Unlike Unity, the camera need not be enabled or on an active object to count as the main
		/// one.
		/// </summary>
		public static Camera main => GameObject.scene.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		// The camera looks along +z from its position; camera space looks along -z, as in OpenGL.
		public Matrix4x4 worldToCameraMatrix => new Matrix4x4(1, 0, 0, -transform.position.x, 0, 1, 0, -transform.position.y, 0, 0, -1, transform.position.z, 0, 0, 0, 1);

		public Matrix4x4 projectionMatrix
		{
			get
			{
				float n = nearClipPlane, f = farClipPlane, s = 1 / MathF.Tan(fieldOfView * MathF.PI / 360f);
				return new Matrix4x4(s / aspect, 0, 0, 0, 0, s, 0, 0, 0, 0, (f + n) / (n - f), 2 * f * n / (n - f), 0, 0, -1, 0);
			}
		}

		// Viewport x and y run from 0 to 1 across the view; z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3((d.x * projectionMatrix[0, 0] / d.z + 1) / 2, (d.y * projectionMatrix[1, 1] / d.z + 1) / 2, d.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float k = position.z;
			return transform.position + new Vector3((2 * position.x - 1) * k / projectionMatrix[0, 0], (2 * position.y - 1) * k / projectionMatrix[1, 1], k);
		}

		// The scene is drawn into a texture that the camera's image effects then receive.
		public void Render()
		{
			foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray())
				b.Call("OnRenderImage", new RenderTexture(), new RenderTexture());
		}
	}

	[Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
	}

	public enum HideFlags
	{
		DontSave = 52,
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	public class Shader : Object
	{
		public bool isSupported => true;
		/// <summary>
		/// Any name gives a new shader that reports itself supported; Unity returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader { get; }
		public Material(Shader shader) => this.shader = shader;
		public void SetFloat(string name, float value) => properties[name] = value;
		public void SetMatrix(string name, Matrix4x4 value) => properties[name] = value;
		public float GetFloat(string name) => (float)properties[name];
		public Matrix4x4 GetMatrix(string name) => (Matrix4x4)properties[name];
		public override string ToString() => shader.name + string.Concat(properties.Select(p => " " + p.Key + "=" + p.Value));
	}

	public class RenderTexture : Object
	{
	}

	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat = null) => Debug.Log(mat == null ? "Blit copy" : "Blit through " + mat);
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Saved values live only in memory for this process; Unity keeps PlayerPrefs on disk
		/// between runs.
		/// </summary>
		static SortedDictionary<string, object> values = new SortedDictionary<string, object>();
		// Not Unity's: lets the host print what is saved.
		public static IReadOnlyDictionary<string, object> saved => values;
		public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key) is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.GetValueOrDefault(key) as string ?? defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
	}

	/// <summary>
	/// Loads from the Resources folder beside the build: .txt as TextAsset, .wav as AudioClip, .png
	/// as Sprite, and .prefab as GameObject: a text layout, one object a line, indented by depth
	/// with tabs, its name ('-' before it when inactive), then its component types.
	/// </summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type = null)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			Object o;
			switch (Path.GetExtension(file))
			{
				case ".txt": o = new TextAsset(File.ReadAllText(file)); break;
				case ".prefab": o = Build(File.ReadAllLines(file)); break;
				case ".wav": o = new AudioClip(); break;
				case ".png": o = new Sprite(); break;
				default: return null;
			}
			o.name = Path.GetFileName(path);
			return type == null || type.IsInstanceOfType(o) ? o : null;
		}

		static GameObject Build(string[] lines)
		{
			Assembly engine = typeof(Component).Assembly;
			Type[] types = AppDomain.CurrentDomain.GetAssemblies().Where(a => a == engine || a.GetReferencedAssemblies().Any(r => r.FullName == engine.FullName)).SelectMany(a => a.GetTypes()).ToArray();
			List<Transform> path = new List<Transform>();
			foreach (string line in lines.Where(l => l.Trim().Length > 0))
			{
				int depth = line.Length - line.TrimStart('\t').Length;
				string[] words = line.Trim().Split(' ');
				GameObject go = new GameObject(words[0].TrimStart('-'), true);
				go.SetActive(!words[0].StartsWith("-"));
				go.transform.SetParent(depth > 0 ? path[depth - 1] : null);
				path.RemoveRange(depth, path.Count - depth);
				path.Add(go.transform);
				// A prefab line names only component types, so every component starts with its
				// field defaults; Unity's prefabs keep the values set in them.
				foreach (string word in words.Skip(1))
					go.AddComponent(types.First(t => t.Name == word && t.IsSubclassOf(typeof(Component))));
			}
			return path[0].gameObject;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) => this.text = text;
	}

	public class AudioClip : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, isPlaying;
		public float volume = 1f, pitch = 1f;

		public void Play()
		{
			isPlaying = true;
			Debug.Log(name + ": play " + clip?.name + (loop ? " looping" : "") + (mute ? " muted" : ""));
		}

		public void PlayOneShot(AudioClip shot, float volumeScale)
		{
			isPlaying = true;
			Debug.Log(name + ": one shot " + shot?.name + (mute ? " muted" : ""));
		}

		public void Stop() => isPlaying = false;
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
	}

	public class AnimationClip : Object
	{
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		string playing;
		public WrapMode wrapMode;
		public AnimationClip GetClip(string name) => clips.GetValueOrDefault(name);
		/// <summary>
		/// IsPlaying stays true for the last clip asked for, since nothing plays; in Unity it turns
		/// false when a non-looping clip ends.
		/// </summary>
		public bool IsPlaying(string name) => playing == name;

		public void AddClip(AnimationClip clip, string newName)
		{
			clip.name = newName;
			clips[newName] = clip;
		}

		public void Play(string animation) => CrossFade(animation);

		public void CrossFade(string animation)
		{
			playing = animation;
			Debug.Log(name + ": animation " + animation + " " + wrapMode);
		}
	}

	public class Collider : Component
	{
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// No physics runs here: velocity never moves the object and useGravity changes nothing.
		/// </summary>
		public Vector3 velocity;
		public bool useGravity = true;
	}

	public class Collision
	{
		public Collider collider { get; }
		public Collision(Collider collider) => this.collider = collider;
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum SystemLanguage
	{
		Chinese,
		ChineseSimplified,
		English,
		Unknown,
	}

	public static class Application
	{
		public static string identifier => "com.DefaultCompany.Game";
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

		// From the machine's UI culture.
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
		{
			"zh" => SystemLanguage.Chinese,
			"en" => SystemLanguage.English,
			_ => SystemLanguage.Unknown,
		};
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Image : Graphic
	{
		public Sprite sprite, overrideSprite;

		// Nothing is drawn here, so there is no size to take from the sprite.
		public void SetNativeSize()
		{
		}
	}

	/// <summary>
	/// This Button has no onClick and takes no clicks, unlike Unity's, which fires onClick on a
	/// pointer click.
	/// </summary>
	public class Button : MonoBehaviour
	{
	}
}
