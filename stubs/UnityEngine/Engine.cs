// Stand-in for the Unity engine: the life cycle, levels, time, input and the log. The program that
// plays the engine's part registers its levels here, says which keys are held and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> destroyQueue = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool loading;
		static List<GameObject> built = new List<GameObject>();
		static List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		static List<KeyValuePair<int, bool>> pendingLoads = new List<KeyValuePair<int, bool>>();
		static List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> LoadedLevels = new List<string>();
		// What the example holds this frame: Unity's key names ("w", "space", "[1]") and "mouse0".
		public static readonly HashSet<string> Held = new HashSet<string>();
		internal static HashSet<string> heldBefore = new HashSet<string>();
		public static bool QuitRequested { get; internal set; }

		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

		// The objects in the scene that are active, with their parents.
		internal static IEnumerable<GameObject> Active { get { return Objects.Where(o => o.activeInHierarchy); } }

		// Starts over with no objects and no levels: for a new run of the game in the same process.
		public static void Reset()
		{
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); levels.Clear(); pendingLoads.Clear();
			Log.Clear(); LoadedLevels.Clear(); Held.Clear(); heldBefore.Clear();
			QuitRequested = false;
			Physics2D.Clear();
			Time.time = 0; Time.timeScale = 1;
			Cursor.visible = true;
			AudioListener.volume = 1;
			Input.mousePosition = Vector3.zero;
		}

		public static void AddLevel(string name, Action build)
		{
			levels.Add(new KeyValuePair<string, Action>(name, build));
		}

		// Takes a built object and its children out of the scene: a prefab that only Instantiate copies.
		public static GameObject Asset(GameObject go)
		{
			foreach (Transform child in go.transform) Asset(child.gameObject);
			go.asset = true;
			objects.Remove(go);
			built.Remove(go);
			return go;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (loading) built.Add(go);
		}

		internal static int LevelIndex(string name)
		{
			int index = levels.FindIndex(l => l.Key == name);
			if (index < 0) throw new ArgumentException("Level '" + name + "' is not in the build settings.");
			return index;
		}

		internal static void RequestLoad(int index, bool additive, AsyncOperation operation)
		{
			if (!additive) pendingLoads.Clear();
			pendingLoads.Add(new KeyValuePair<int, bool>(index, additive));
			if (operation != null) pendingOperations.Add(operation);
		}

		// One frame of one fixed step: Start, FixedUpdate and physics, Update, coroutines, LateUpdate,
		// then destroys and level loads.
		public static void Frame()
		{
			// Each frame is exactly one fixed step, so FixedUpdate runs once per frame; in Unity
			// the number of FixedUpdate calls per frame varies with real elapsed time.
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour script in Scripts().Where(s => !s.started).ToList())
			{
				if (!Runs(script)) continue;
				script.started = true;
				Call(script, "Start", null);
			}
			List<MonoBehaviour> running = Scripts().Where(s => s.started).ToList();
			if (Time.timeScale > 0)
			{
				Each(running, "FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Each(running, "Update");
			RunCoroutines();
			Each(running, "LateUpdate");
			foreach (AudioSource source in Objects.SelectMany(o => o.components).OfType<AudioSource>())
			{
				source.Advance(Time.fixedDeltaTime);
			}
			heldBefore = new HashSet<string>(Held);
			EndFrame();
		}

		static IEnumerable<MonoBehaviour> Scripts()
		{
			return Active.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(s => s.awoken);
		}

		static void Each(List<MonoBehaviour> scripts, string method)
		{
			foreach (MonoBehaviour script in scripts)
			{
				if (Runs(script)) Call(script, method, null);
			}
		}

		// A script runs while it lives, is enabled and its object is active.
		static bool Runs(MonoBehaviour script)
		{
			return !script.IsDead && script.enabled && script.gameObject.activeInHierarchy;
		}

		static void EndFrame()
		{
			while (destroyQueue.Count > 0 || pendingLoads.Count > 0)
			{
				List<GameObject> doomed = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (GameObject go in doomed) Kill(go);
				if (pendingLoads.Count > 0)
				{
					KeyValuePair<int, bool> load = pendingLoads[0];
					pendingLoads.RemoveAt(0);
					LoadNow(load.Key, load.Value);
				}
			}
			foreach (AsyncOperation operation in pendingOperations) operation.isDone = true;
			pendingOperations.Clear();
		}

		static void LoadNow(int index, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in objects.Where(o => !o.destroyed && o.transform.parent == null && !o.kept).ToList()) Kill(go);
				LoadedLevels.Clear();
			}
			LoadedLevels.Add(levels[index].Key);
			loading = true;
			built.Clear();
			try { levels[index].Value(); }
			finally { loading = false; }
			List<GameObject> woken = built.ToList();
			built.Clear();
			foreach (GameObject go in woken) Wake(go, false);
		}

		internal static void WakeIfLive(GameObject go)
		{
			if (!go.asset && !loading && go.activeInHierarchy) Wake(go, true);
		}

		// Awake for each script not woken yet on an active object.
		static void Wake(GameObject go, bool children)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (script.awoken || script.destroyed) continue;
				script.awoken = true;
				// Only Awake is called here; Unity also calls OnEnable right after Awake for each
				// enabled script on an active object.
				Call(script, "Awake", null);
			}
			if (children) foreach (Transform child in go.transform) Wake(child.gameObject, true);
		}

		internal static void Disable(GameObject go)
		{
			foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>())
			{
				if (script.awoken && script.enabled) Call(script, "OnDisable", null);
			}
			foreach (Transform child in go.transform)
			{
				if (child.gameObject.activeSelf) Disable(child.gameObject);
			}
		}

		static void Kill(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
			if (go.activeInHierarchy) Disable(go);
			// Kill sends OnDisable but never OnDestroy, which Unity calls on each destroyed
			// script.
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}

		// A copy of an object with its children and components, their fields copied as the engine does.
		internal static GameObject Copy(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			copy.tag = original.tag;
			if (parent != null) copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				made.gameObject = copy;
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						bool engineField = t.Assembly == typeof(Engine).Assembly;
						if (f.IsDefined(typeof(NonSerializedAttribute)) || !(engineField || f.IsPublic)) continue;
						if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
						// Values are copied as they stand, so a reference to an object inside the
						// copied hierarchy still points at the original; Unity's Instantiate
						// redirects such references to the copies.
						f.SetValue(made, f.GetValue(c));
					}
				}
				copy.components.Add(made);
			}
			foreach (Transform child in original.transform) Copy(child.gameObject, copy.transform);
			copy.SetActiveSilently(original.activeSelf);
			return copy;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				methods[key] = method;
			}
			return method;
		}

		// Calls a script's message; an exception is logged as the engine logs it and play goes on.
		internal static void Call(MonoBehaviour script, string name, object value)
		{
			MethodInfo method = FindMethod(script.GetType(), name);
			if (method == null) return;
			try
			{
				method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!c.done && c.ready()) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Step(Coroutine c)
		{
			if (c.owner.IsDead) { c.done = true; return; }
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.done = true;
				return;
			}
			object wait = c.routine.Current;
			float start = Time.time;
			WaitForSeconds seconds = wait as WaitForSeconds;
			AsyncOperation operation = wait as AsyncOperation;
			if (seconds != null) c.ready = () => Time.time >= start + seconds.seconds - 0.0001f;
			else if (operation != null) c.ready = () => operation.isDone;
			else c.ready = () => true;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 and read-only here; Unity's fixedDeltaTime defaults to 0.02 but can be
		/// set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode
	{
		Space = 32,
		Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Keypad1 = 257, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; set; }

		static string Name(KeyCode key)
		{
			if (key >= KeyCode.Alpha1 && key <= KeyCode.Alpha9) return (key - KeyCode.Alpha1 + 1).ToString();
			if (key >= KeyCode.Keypad1 && key <= KeyCode.Keypad9) return "[" + (key - KeyCode.Keypad1 + 1) + "]";
			return key.ToString().ToLowerInvariant();
		}

		public static bool GetKey(string name) { return Engine.Held.Contains(name); }
		public static bool GetKeyDown(string name) { return Engine.Held.Contains(name) && !Engine.heldBefore.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetMouseButton(int button) { return GetKey("mouse" + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse" + button); }
		public static bool anyKey { get { return Engine.Held.Count > 0; } }
		public static bool anyKeyDown { get { return Engine.Held.Any(k => !Engine.heldBefore.Contains(k)); } }
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.LevelIndex(name), false, null); }
		public static void LoadLevel(int index) { Engine.RequestLoad(index, false, null); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(Engine.LevelIndex(name), true, null); }

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.RequestLoad(Engine.LevelIndex(name), true, operation);
			return operation;
		}

		/// <summary>
		/// Only sets QuitRequested for the host loop to see; in a Unity player build Quit closes
		/// the application.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// Always 1024 by 768 here, where Unity reports the actual screen size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to Engine.Log instead of Unity's console.
		/// </summary>
		public static void Log(object message) { Engine.Log.Add(message + ""); }
		public static void LogWarning(object message) { Engine.Log.Add("Warning: " + message); }
		public static void LogException(Exception exception) { Engine.Log.Add(exception.GetType().Name + ": " + exception.Message); }
	}

	public static class Resources
	{
		/// <summary>
		/// Returns an operation that is already done, where Unity's finishes over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static float Range(float min, float max) { return min + (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1)) * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
	}
}
