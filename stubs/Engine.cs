// Stand-in for the engine's player loop and its static services (Time, Screen, Application,
// QualitySettings, PlayerPrefs, Debug, Input). Engine is what a host calls: it registers scene
// builders, loads a scene, sets one frame's input and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static bool building;
		static string pendingScene;
		static AsyncOperation pendingOperation;

		public static IReadOnlyList<GameObject> Objects => objects;
		public static string loadedScene { get; private set; }
		public static event Action<string> SceneLoaded;

		public static void Register(string scene, Action builder) => builders[scene] = builder;

		// Clears all engine state: the host's fresh start (statics of the scripts stay).
		public static void Reset()
		{
			foreach (var o in objects.ToList()) o.DestroyAll();
			objects.Clear(); behaviours.Clear(); coroutines.Clear();
			pendingScene = null; pendingOperation = null;
			Time.Reset(); Input.Clear(); PlayerPrefs.DeleteAll();
			Time.timeScale = 1f;
		}

		public static void LoadScene(string scene)
		{
			foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) o.DestroyAll();
			coroutines.Clear();
			if (!builders.TryGetValue(scene, out var build)) { Debug.LogError($"Scene '{scene}' couldn't be loaded"); return; }
			building = true;
			try { build(); } finally { building = false; }
			loadedScene = scene;
			foreach (var o in objects.ToList()) Sync(o);
			SceneLoaded?.Invoke(scene);
		}

		internal static void RequestLoad(string scene, AsyncOperation op)
		{
			pendingScene = scene;
			pendingOperation = op;
		}

		internal static IEnumerable<GameObject> Subtree(GameObject g) =>
			new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

		// Brings each behaviour below g in line with its active and enabled state: OnEnable or
		// OnDisable, and a deactivated object's coroutines stop.
		internal static void Sync(GameObject g)
		{
			if (building || g == null) return;
			foreach (var o in Subtree(g).ToList())
				foreach (var b in o.components.OfType<Behaviour>().ToList())
				{
					bool want = b.isActiveAndEnabled;
					if (!o.activeInHierarchy && b is MonoBehaviour m) m.StopAllCoroutines();
					if (want == b.onEnableCalled) continue;
					b.onEnableCalled = want;
					if (b is MonoBehaviour mb) Call(mb, want ? "OnEnable" : "OnDisable");
				}
		}

		internal static MethodInfo Find(Type type, string name, bool withValue)
		{
			if (methods.TryGetValue((type, name, withValue), out var found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				var candidates = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToList();
				found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withValue ? 1 : 0)) ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
			}
			return methods[(type, name, withValue)] = found;
		}

		// Calls the method of that name if the behaviour has one; an IEnumerator runs as its coroutine.
		// An exception is logged and the frame goes on.
		internal static bool Call(MonoBehaviour m, string name, object value = null)
		{
			var method = Find(m.GetType(), name, value != null);
			if (method == null) return false;
			try
			{
				if (method.Invoke(m, method.GetParameters().Length == 1 ? new[] { value } : null) is IEnumerator e) m.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		static List<MonoBehaviour> Running() =>
			behaviours.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList();

		static void RunCoroutines(bool fixedPhase)
		{
			foreach (var c in coroutines.ToList())
				if (!c.done && c.owner && c.owner.gameObject.activeInHierarchy && c.Ready(fixedPhase)) c.Step();
			coroutines.RemoveAll(c => c.done);
		}

		// One frame: Start for new behaviours, FixedUpdate and physics, Update, the coroutines
		// due, then a pending scene load. The input set before it lasts for this frame only.
		public static void Frame(float dt = 1f / 60f)
		{
			Time.Advance(dt);
			foreach (var b in Running()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
			// FixedUpdate runs once per frame with that frame's step, unlike Unity, which runs it
			// zero or more times a frame on its fixed timestep.
			foreach (var b in Running()) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
			Physics.Step(Time.deltaTime);
			RunCoroutines(true);
			foreach (var b in Running()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
			RunCoroutines(false);
			Input.Clear();
			if (pendingScene != null)
			{
				var scene = pendingScene; var op = pendingOperation;
				pendingScene = null; pendingOperation = null;
				LoadScene(scene);
				op.isDone = true;
			}
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += 1f / 60f) Frame();
		}

		// Host input for the next frame.
		public static void Press(KeyCode key) => Input.keys.Add(key);
		public static void Click(float x, float y, int button = 0)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.mouseDown[button] = Input.mouseUp[button] = true;
		}
		public static void Tap(float x, float y) => Input.touches.Add(new Touch { fingerId = 0, position = new Vector2(x, y), phase = TouchPhase.Began });

		// The UI button of that name, pressed as a player would: only when it shows and takes input.
		public static bool PressButton(string name)
		{
			var button = objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<UI.Button>()).FirstOrDefault(b => b != null);
			if (button == null || !button.IsInteractable()) { Debug.LogError($"button {name} is not there to press"); return false; }
			button.onClick.Invoke();
			return true;
		}

		public static GameObject Named(string name) => objects.FirstOrDefault(o => o.name == name);

		// The components of that type on active objects.
		internal static IEnumerable<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

		// Every active text that shows something.
		public static IEnumerable<string> Texts() =>
			Active<Component>().Select(c =>
				c is TextMesh tm && tm.color.a > 0 ? tm.text : c is UI.Text t && t.color.a > 0 && t.Groups().All(g => g.alpha > 0) ? t.text : null)
			.Where(s => !string.IsNullOrEmpty(s));
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Equals the frame's scaled delta and can't be set, unlike Unity, where it is a settable
		/// fixed step kept apart from the frame's delta.
		/// </summary>
		public static float fixedDeltaTime => deltaTime;
		public static float time { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset() { deltaTime = unscaledDeltaTime = time = 0; frameCount = 0; }
	}

	public static class Screen
	{
		/// <summary>
		/// These are plain fields that a script or host may overwrite, unlike Unity, where they are
		/// read-only and report the real screen.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Nothing reads this or targetFrameRate here, so neither changes the pace of frames as
		/// they do in Unity.
		/// </summary>
		public static int vSyncCount = 1;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;

		// The load happens at the end of the frame.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.RequestLoad(name, op);
			return op;
		}

		public static void LoadLevel(string name) => LoadLevelAsync(name);
	}

	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
		public static IEnumerable<KeyValuePair<string, object>> All => values;

		// The device's store, for a host: one "int|float value key" line a key.
		public static void Load(string path)
		{
			if (!File.Exists(path)) return;
			foreach (var w in File.ReadAllLines(path).Select(line => line.Split(' ', 3)))
				values[w[2]] = w[0] == "int" ? int.Parse(w[1], CultureInfo.InvariantCulture) : (object)float.Parse(w[1], CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Values stay only in memory until a host calls this with a path, unlike Unity, which
		/// writes them to the device's store on its own when the application quits.
		/// </summary>
		public static void Save(string path) => File.WriteAllLines(path,
			values.Select(kv => $"{(kv.Value is int ? "int" : "float")} {Convert.ToString(kv.Value, CultureInfo.InvariantCulture)} {kv.Key}"));
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
		public static void LogException(Exception e) => Console.Error.WriteLine(e);
	}

	public enum KeyCode
	{
		/// <summary>
		/// Members are numbered from zero in this order, unlike Unity's KeyCode, whose values
		/// follow character codes, so a cast to or from int gives other keys.
		/// </summary>
		None, Backspace, Tab, Return, Escape, Space,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static readonly bool[] mouseDown = new bool[3], mouseUp = new bool[3];
		public static Vector3 mousePosition { get; internal set; }

		internal static void Clear()
		{
			keys.Clear(); touches.Clear();
			Array.Clear(mouseDown); Array.Clear(mouseUp);
		}

		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => mouseDown[button];
		// Fire1 is the left button, Fire2 the right.
		public static bool GetButtonDown(string name) => name == "Fire1" ? mouseDown[0] : name == "Fire2" && mouseDown[1];
		/// <summary>
		/// Any other name reads false here, unlike Unity, which throws when a button is not set up
		/// in its input settings.
		/// </summary>
		public static bool GetButtonUp(string name) => name == "Fire1" ? mouseUp[0] : name == "Fire2" && mouseUp[1];
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
	}
}
