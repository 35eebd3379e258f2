// Stand-in for the Unity player loop: the host that builds scenes, wakes components, steps frames,
// runs coroutines, invokes and deferred destroys, and loads levels. Host API only; Unity has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Real seconds one frame lasts.</summary>
		public static float FrameStep = 1f / 30f;
		/// <summary>Builds the scene of a level name; set by the program that hosts the scripts.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Level names in build order (Application.LoadLevel by index).</summary>
		public static List<string> Levels = new List<string>();
		/// <summary>Exceptions thrown by scripts, logged as Unity logs them and kept for the host.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly HashSet<Type> seenTypes = new HashSet<Type>();
		static int building;
		static string pendingLevel;

		internal static IEnumerable<GameObject> AllObjects() { return objects.ToArray(); }
		/// <summary>The scene's active objects, in creation order.</summary>
		public static IEnumerable<GameObject> AllActive() { return objects.Where(o => o.activeInHierarchy).ToArray(); }

		// ---- building ----

		/// <summary>Builds a scene: objects made in build wait, then every active component wakes in creation order.</summary>
		public static void BuildScene(string levelName, Action build)
		{
			Application.loadedLevelNameValue = levelName;
			Build(build);
		}

		/// <summary>Runs build with waking held back, then wakes what it made.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0)
				foreach (MonoBehaviour b in behaviours.ToArray())
					if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
		}

		/// <summary>Makes a GameObject a prefab asset served by Resources.Load(path); it never wakes.</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			foreach (Transform t in Subtree(prefab.transform))
			{
				t.gameObject.isAsset = true;
				objects.Remove(t.gameObject);
				behaviours.RemoveAll(b => b.gameObject == t.gameObject);
			}
			Resources.registry[path] = prefab;
		}

		/// <summary>Registers any asset (texture, sprite, material...) with Resources.</summary>
		public static void RegisterAsset(string path, Object asset) { Resources.registry[path] = asset; }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			Track(c.GetType());
			if (c.gameObject.isAsset || !(c is MonoBehaviour mb)) return;
			behaviours.Add(mb);
			if (building == 0 && c.gameObject.activeInHierarchy) Wake(mb);
		}

		internal static void Instantiated(GameObject root)
		{
			List<MonoBehaviour> made = new List<MonoBehaviour>();
			foreach (Transform t in Subtree(root.transform))
			{
				objects.Add(t.gameObject);
				foreach (Component c in t.gameObject.components)
					if (c is MonoBehaviour mb) { made.Add(mb); Track(c.GetType()); }
			}
			behaviours.AddRange(made);
			if (building > 0) return;
			foreach (MonoBehaviour b in made)
				if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
		}

		static void Track(Type t) { for (; t != null && seenTypes.Add(t); t = t.BaseType) { } }

		static void Wake(MonoBehaviour b)
		{
			b.awoken = true;
			SerializedDefaults(b);
			Call(b, "Awake");
			if (!b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		/// <summary>As a loaded scene or prefab has them: a serialized string is never null, nor a serialized array.</summary>
		static void SerializedDefaults(MonoBehaviour b)
		{
			for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsNotSerialized || f.GetValue(b) != null) continue;
					if (f.FieldType == typeof(string)) f.SetValue(b, "");
					else if (f.FieldType.IsArray) f.SetValue(b, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
		}

		internal static IEnumerable<Transform> Subtree(Transform root)
		{
			yield return root;
			foreach (Transform c in root.children.ToArray())
				foreach (Transform t in Subtree(c)) yield return t;
		}

		static IEnumerable<MonoBehaviour> SubtreeBehaviours(GameObject go)
		{
			return Subtree(go.transform).SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList();
		}

		internal static List<Behaviour> ActiveBehaviours(GameObject go)
		{
			if (go.isAsset) return null;
			return SubtreeBehaviours(go).Where(b => b.awoken && b.enabledValue && b.gameObject.activeInHierarchy).Cast<Behaviour>().ToList();
		}

		internal static void ActivationChanged(GameObject go, List<Behaviour> before)
		{
			if (before == null || go.isAsset || go.destroyed) return;
			foreach (MonoBehaviour b in SubtreeBehaviours(go))
			{
				bool active = b.gameObject.activeInHierarchy;
				if (!active) StopCoroutines(b, null);
				if (b.destroyed || !behaviours.Contains(b)) continue;
				if (active && !b.awoken) { if (building == 0) Wake(b); continue; }
				bool was = before.Contains(b), now = active && b.enabledValue && b.awoken;
				if (was && !now) Call(b, "OnDisable");
				else if (!was && now) Call(b, "OnEnable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is MonoBehaviour mb && mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
				Call(mb, mb.enabledValue ? "OnEnable" : "OnDisable");
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int maxArgs)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found != null && found.GetParameters().Length <= maxArgs ? found : null;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			methods[(type, name)] = found;
			return found != null && found.GetParameters().Length <= maxArgs ? found : null;
		}

		/// <summary>Sends a message to one component, as the engine does: by name, private too; an IEnumerator result runs as a coroutine.</summary>
		public static void Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 1);
			if (m == null) return;
			object result = null;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				result = m.Invoke(b, args);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			if (result is IEnumerator routine) StartCoroutine(b, routine, null);
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { routine = routine, owner = owner, methodName = methodName };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			co.waitFor = null; co.resumeAt = -1f;
			co.frame = Time.frameCount;
			if (!more) { co.done = true; coroutines.Remove(co); return; }
			object current = co.routine.Current;
			if (current is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
			else if (current is Coroutine c) co.waitFor = c;
			else if (current is IEnumerator nested) co.waitFor = StartCoroutine(co.owner, nested, null);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && (methodName == null || co.methodName == methodName))
				{ co.done = true; coroutines.Remove(co); }
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay) { invokes.Add((owner, method, Time.time + delay)); }

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (!ReferenceEquals(obj, null)) destroys.Add((obj, delay <= 0f ? float.NegativeInfinity : Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				List<MonoBehaviour> all = SubtreeBehaviours(go).ToList();
				foreach (MonoBehaviour b in all)
					if (b.awoken && !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
				foreach (MonoBehaviour b in all)
					if (b.awoken && !b.destroyed) Call(b, "OnDestroy");
				foreach (Transform t in Subtree(go.transform).ToList())
				{
					t.gameObject.destroyed = true;
					foreach (Component c in t.gameObject.components) { c.destroyed = true; if (c is MonoBehaviour mb) Forget(mb); }
					objects.Remove(t.gameObject);
				}
				go.transform.SetParentRaw(null);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b && b.awoken)
				{
					if (b.enabledValue && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
					Call(b, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour mb) Forget(mb);
			}
			else obj.destroyed = true;
		}

		static void Forget(MonoBehaviour b)
		{
			behaviours.Remove(b);
			StopCoroutines(b, null);
			invokes.RemoveAll(i => i.owner == (object)b);
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		static readonly List<Action> later = new List<Action>();
		/// <summary>For stand-ins of network clients: runs the answer at the start of the next frame, as a reply arrives.</summary>
		internal static void NextFrame(Action action) { later.Add(action); }

		// ---- the frame ----

		static IEnumerable<MonoBehaviour> Live(bool needStarted)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.awoken && (!needStarted || b.started) && b.enabledValue && b.gameObject.activeInHierarchy) yield return b;
		}

		/// <summary>Runs one frame: FixedUpdate per fixed step of scaled time, Start, triggers, Update, coroutines, invokes, LateUpdate, render, OnGUI, destroys, level load.</summary>
		public static void Step()
		{
			Time.Advance(FrameStep);
			Input.BeginFrame();
			Action[] replies = later.ToArray();
			later.Clear();
			foreach (Action reply in replies)
			{
				try { reply(); } catch (Exception e) { Report(e); }
			}
			// Start runs below, after the fixed steps, and FixedUpdate asks for a started
			// behaviour, so one that starts in this frame gets its first FixedUpdate only in the
			// next frame; Unity calls Start before the first FixedUpdate.
			while (Time.TakeFixedStep())
				foreach (MonoBehaviour b in Live(true)) Call(b, "FixedUpdate");
			foreach (MonoBehaviour b in Live(false))
				if (!b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
			// Triggers are checked once per frame here, after Start, whatever the number of fixed
			// steps taken above; Unity sends trigger messages within each fixed physics step.
			Physics.CheckTriggers();
			foreach (MonoBehaviour b in Live(true)) Call(b, "Update");
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.frame >= Time.frameCount) continue;
				if (co.waitFor != null && !co.waitFor.done) continue;
				if (co.resumeAt >= 0f && Time.time < co.resumeAt) continue;
				Advance(co);
			}
			foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(inv);
				if (!inv.owner.destroyed) Call(inv.owner, inv.method);
			}
			foreach (MonoBehaviour b in Live(true)) Call(b, "LateUpdate");
			foreach (MonoBehaviour b in Live(true))
				if (b.GetComponent<Camera>() is Camera cam && cam.isActiveAndEnabled) Call(b, "OnPostRender");
			GUI.BeginPass();
			// OnGUI runs once per frame here; Unity calls it several times a frame, once per GUI
			// event such as Layout and Repaint.
			foreach (MonoBehaviour b in Live(true)) Call(b, "OnGUI");
			GUI.EndPass();
			foreach (var d in destroys.Where(d => d.at <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
			Input.EndFrame();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.dontDestroyOnLoad).ToList()) DestroyNow(go);
				BuildScene(level, () => SceneBuilder?.Invoke(level));
			}
		}

		/// <summary>Runs frames for that many real seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Ends every object and clears every engine state, and the static references scripts keep to objects.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			foreach (Object o in Resources.registry.Values) o.destroyed = true;
			objects.Clear(); behaviours.Clear(); later.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			Resources.registry.Clear(); Errors.Clear(); Levels.Clear();
			building = 0; pendingLevel = null; SceneBuilder = null;
			Time.Reset(); Input.Reset(); FB.Reset(); Physics.Reset(); Debug.Lines.Clear(); AudioSource.PlayedAtPoint.Clear(); Handheld.Vibrations = 0; GUI.Reset(); PlayerPrefs.Reload(); Application.Reset(); Screen.Reset(); GL.Reset();
			HashSet<Assembly> scripts = new HashSet<Assembly>(ScriptAssemblies());
			foreach (Type t in seenTypes.Concat(scripts.SelectMany(Types)).Concat(typeof(Object).Assembly.GetTypes()).Distinct())
			{
				if (t.ContainsGenericParameters) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsInitOnly) continue;
					bool script = !f.FieldType.IsValueType && scripts.Contains(f.FieldType.Assembly);
					if (script || typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.GetValue(null) is Object) f.SetValue(null, null);
				}
			}
		}

		/// <summary>The assemblies of scripts: those that use the engine.</summary>
		static IEnumerable<Assembly> ScriptAssemblies()
		{
			string mine = typeof(Object).Assembly.GetName().Name;
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == mine));
		}

		static IEnumerable<Type> Types(Assembly a)
		{
			try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}

		// ---- input and GUI, as a player gives them ----

		public static void PressKey(KeyCode key) { Input.Queue(key, Input.Press.Tap); }
		public static void HoldKey(KeyCode key) { Input.Queue(key, Input.Press.Hold); }
		public static void ReleaseKey(KeyCode key) { Input.Queue(key, Input.Press.Release); }
		public static void MoveMouse(float x, float y) { Input.mousePositionValue = new Vector3(x, y, 0); }
		public static void MouseButton(int button, bool down) { Input.QueueMouse(button, down); }
		public static void Touch(float x, float y, TouchPhase phase) { Input.QueueTouch(new Vector2(x, y), phase); }
		/// <summary>The next OnGUI pass answers true for the Button or Toggle that shows this text.</summary>
		public static void ClickGUI(string text) { GUI.pendingClick = text; }
		/// <summary>The n-th text field or scrollbar (from 0) of the next OnGUI pass returns this text.</summary>
		public static void TypeGUI(int n, string text) { GUI.pendingTyping[n] = text; }
		/// <summary>The controls the last OnGUI pass drew, in order.</summary>
		public static IReadOnlyList<GUI.Control> Drawn { get { return GUI.drawn; } }

		/// <summary>Finds an active object by name (host convenience for clicks and tests).</summary>
		public static GameObject Find(string name)
		{
			return objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? objects.FirstOrDefault(o => o.name == name);
		}
	}
}
