// Stand-in for the Unity engine and its UI (namespaces UnityEngine and UnityEngine.UI), not a
// rebuilt engine: only the types and members that src/ uses, plus the scene list and frame loop
// that host/ drives. Nothing is drawn and no sound is played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !Gone(o);
		public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// In this stub, Destroy takes effect at once: the object tests false and leaves its lists
		/// immediately, unlike Unity, which finishes destroying it after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (!o)
				return;
			o.destroyed = true;
			if (o is Component c)
				c.gameObject.components.Remove(c);
			if (o is GameObject g)
			{
				Engine.objects.Remove(g);
				g.components.ForEach(x => x.destroyed = true);
				g.transform.children.ToList().ForEach(t => Destroy(t.gameObject));
			}
		}

		public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).persistent = true;

		public static Object[] FindObjectsOfType(Type type) =>
			Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool self = true, persistent;
		public Transform transform { get; }

		// A new object joins the loaded scene.
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeSelf => self;
		public bool activeInHierarchy => self && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			Engine.Wake(c);
			return c;
		}

		public void SetActive(bool value)
		{
			var was = Behaviours().Where(b => b.isActiveAndEnabled).ToList();
			self = value;
			// In this stub, activating an object only sends Awake to scripts not yet woken and
			// never sends OnEnable, unlike Unity, which calls OnEnable on each behaviour that
			// becomes active and enabled.
			Behaviours().ToList().ForEach(Engine.Wake);
			foreach (var b in was.OfType<MonoBehaviour>().Where(b => !b.isActiveAndEnabled))
				Engine.Send(b, "OnDisable");
		}

		IEnumerable<Behaviour> Behaviours() =>
			components.OfType<Behaviour>().Concat(transform.children.SelectMany(t => t.gameObject.Behaviours()));
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localScale = new Vector3(1f, 1f, 1f), position;

		public Transform parent
		{
			get => parentTransform;
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}
		public Transform root => parent ? parent.root : this;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
		public static void print(object message) => Console.WriteLine(message);
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>
	/// The engine's part that host/ drives: the scenes in build order and the frame loop.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static List<(MonoBehaviour script, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		static List<(MonoBehaviour script, IEnumerator routine, float time)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal static int level, next = -1;
		public static bool quit;

		public static void AddScene(string name, Action build) => scenes.Add((name, build));

		/// <summary>
		/// A new run of the program: saved settings are read back and the first scene loads.
		/// </summary>
		public static void Start()
		{
			objects.Clear();
			invokes.Clear();
			routines.Clear();
			PlayerPrefs.Load();
			Time.time = 0;
			Time.timeScale = 1;
			quit = false;
			Load(0);
		}

		/// <summary>
		/// One frame of 1/60 s; input, such as a click, runs before the scripts' Update.
		/// </summary>
		public static void Frame(Action input = null)
		{
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			StartScripts();
			try { input?.Invoke(); }
			catch (Exception e) { Debug.LogError(e.InnerException ?? e); }
			foreach (var s in Scripts().Where(s => s.started))
				Send(s, "Update");
			foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (i.script)
					Send(i.script, i.method);
			}
			foreach (var r in routines.Where(r => r.time <= Time.time).ToList())
			{
				routines.Remove(r);
				if (r.script)
					Resume(r.script, r.routine);
			}
			foreach (var s in Scripts().Where(s => s.started))
				Send(s, "OnGUI");
			if (next >= 0)
				Load(next);
			StartScripts();
		}

		// Start runs once, before the script's first Update: at the start of the frame, and at its end
		// for the scripts that the frame woke.
		static void StartScripts()
		{
			foreach (var s in Scripts().Where(s => !s.started))
			{
				s.started = true;
				Send(s, "Start");
			}
		}

		public static void Press(KeyCode key)
		{
			Input.held.Add(key);
			Frame();
			Input.held.Remove(key);
			Input.up.Add(key);
			Frame();
			Input.up.Clear();
		}

		static IEnumerable<MonoBehaviour> Scripts() =>
			objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList().Where(s => s.isActiveAndEnabled);

		static void Load(int index)
		{
			next = -1;
			foreach (var g in objects.ToList().Where(g => !g.transform.root.gameObject.persistent))
				Object.Destroy(g);
			level = index;
			scenes[index].build();
			Debug.Log("Loaded scene " + index + " \"" + scenes[index].name + "\"");
			foreach (var s in Scripts())
				Send(s, "OnLevelWasLoaded", index);
		}

		internal static void Wake(Component c)
		{
			if (c is MonoBehaviour s && !s.awake && s.gameObject.activeInHierarchy)
			{
				s.awake = true;
				Send(s, "Awake");
			}
		}

		// Messages are found by name, private ones too, as the engine does.
		internal static void Send(MonoBehaviour s, string message, params object[] args)
		{
			var key = (s.GetType(), message);
			if (!messages.TryGetValue(key, out var method))
				messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { method?.Invoke(s, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		// Runs a coroutine up to its next yield; WaitForSeconds counts scaled time.
		internal static void Resume(MonoBehaviour s, IEnumerator routine)
		{
			try
			{
				if (routine.MoveNext())
					routines.Add((s, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
			}
			catch (Exception e) { Debug.LogError(e); }
		}
	}

	public static class Application
	{
		public static int loadedLevel => Engine.level;
		public static string loadedLevelName => Engine.scenes[Engine.level].name;
		public static int levelCount => Engine.scenes.Count;

		public static void LoadLevel(int index) => Load(index, index.ToString());
		public static void LoadLevel(string name) => Load(Engine.scenes.FindIndex(s => s.name == name), name);

		// The scene loads at the end of the frame.
		static void Load(int index, string scene)
		{
			if (index >= 0 && index < levelCount)
				Engine.next = index;
			else
				Debug.LogError("Scene " + scene + " is not in the build");
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.quit = true;
		}

		// There is no browser here.
		public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1;
	}

	/// <summary>
	/// This stub has only five keys; Unity's KeyCode has a value for every key and mouse button.
	/// </summary>
	public enum KeyCode { A, Alpha1, Alpha2, Delete, Escape }

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static bool anyKey => held.Count > 0;
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
	}

	/// <summary>
	/// Kept in memory, written by Save() and on Quit to a plain text file that the next start reads.
	/// </summary>
	public static class PlayerPrefs
	{
		/// <summary>
		/// This stub keeps only ints, unlike Unity's PlayerPrefs, which also stores floats and
		/// strings.
		/// </summary>
		internal static Dictionary<string, int> values = new Dictionary<string, int>();
		static string file => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

		internal static void Load() => values = !File.Exists(file) ? new Dictionary<string, int>() :
			File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
		public static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		public static int GetInt(string key) => values.TryGetValue(key, out var v) ? v : 0;
		public static void SetInt(string key, int value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) => values.Remove(key);
		public static void DeleteAll() => values.Clear();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Screen
	{
		public static int width = 1280, height = 720, sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum ScreenOrientation { }

	public class AudioSource : Behaviour
	{
		public bool mute;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// In this stub, isPlaying turns true when Play is called while the source is active and
		/// enabled, and never turns false again, unlike Unity, where it turns false once the clip
		/// ends or is stopped.
		/// </summary>
		public void Play() => isPlaying = isActiveAndEnabled;
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
		public static float volume = 1;
	}

	public class Camera : Behaviour
	{
		public float depth;
		/// <summary>
		/// In this stub, main is the first enabled camera on an active object, unlike Unity, which
		/// takes the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
	}

	public class GUILayer : Behaviour { }

	// There is no renderer: nothing is drawn.
	public static class GUI
	{
		public static int depth;
		public static Color color = new Color(1f, 1f, 1f, 1f);
		public static void DrawTexture(Rect position, Texture2D image) { }
	}

	// Editor only: never drawn in a run.
	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	// A blank placeholder of the given size.
	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public struct Rect
	{
		public float x, y, width, height;
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
	}

	public static class Mathf
	{
		public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
		public static int Max(int a, int b) => a > b ? a : b;
	}
}

namespace UnityEngine.UI
{
	// Unity's UI parts: their state only, nothing is drawn.
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		float fill = 1;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class Slider : Behaviour { }

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Action onClick;

		// A click runs onClick only while the button is active and interactable.
		public void Click()
		{
			if (isActiveAndEnabled && interactable)
				onClick?.Invoke();
		}
	}
}
