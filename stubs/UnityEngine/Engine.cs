// Stand-in for Unity's engine services: Time, Input, Screen, PlayerPrefs, Resources, Application, Debug,
// Handheld and the script attributes. Input is set by the host; PlayerPrefs persist to the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Equals deltaTime here, with no smoothing over frames as Unity gives.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		static double fixedDue;

		internal static void Advance(float realStep)
		{
			frameCount++;
			unscaledDeltaTime = realStep;
			deltaTime = realStep * timeScale;
			time += deltaTime;
			fixedDue += deltaTime;
		}

		/// <summary>Takes one fixed step of scaled time when one is due; the remainder carries to the next frame.</summary>
		internal static bool TakeFixedStep()
		{
			if (fixedDue < fixedDeltaTime) return false;
			fixedDue -= fixedDeltaTime;
			return true;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = 0f;
			fixedDue = 0;
			fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0;
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, KeypadEnter,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		/// <summary>
		/// fingerId is never set by QueueTouch, so every touch reads 0, unlike Unity, which gives
		/// each finger its own id.
		/// </summary>
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal enum Press { Tap, Hold, Release }
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly List<(KeyCode key, Press press)> queued = new List<(KeyCode, Press)>();
		static readonly List<KeyCode> tapped = new List<KeyCode>();
		static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static readonly List<(int button, bool down)> queuedMouse = new List<(int, bool)>();
		static readonly List<Touch> queuedTouches = new List<Touch>();
		static List<Touch> current = new List<Touch>();
		internal static Vector3 mousePositionValue;

		internal static void Queue(KeyCode key, Press press) { queued.Add((key, press)); }
		internal static void QueueMouse(int button, bool isDown) { queuedMouse.Add((button, isDown)); }
		internal static void QueueTouch(Vector2 p, TouchPhase phase) { queuedTouches.Add(new Touch { position = p, phase = phase }); }

		internal static void BeginFrame()
		{
			foreach (KeyCode k in tapped) held.Remove(k);
			tapped.Clear();
			foreach (var (key, press) in queued)
			{
				if (press == Press.Release) { held.Remove(key); continue; }
				if (held.Add(key)) down.Add(key);
				if (press == Press.Tap) tapped.Add(key);
			}
			queued.Clear();
			foreach (var (button, isDown) in queuedMouse)
			{
				if (isDown && !mouseHeld[button]) mouseDown[button] = true;
				if (!isDown && mouseHeld[button]) mouseUp[button] = true;
				mouseHeld[button] = isDown;
			}
			queuedMouse.Clear();
			current = current.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToList();
			if (queuedTouches.Count > 0)
			{
				current = queuedTouches.ToList();
				queuedTouches.Clear();
			}
		}

		internal static void EndFrame()
		{
			down.Clear();
			Array.Clear(mouseDown, 0, 3); Array.Clear(mouseUp, 0, 3);
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); queued.Clear(); tapped.Clear(); queuedMouse.Clear(); queuedTouches.Clear();
			current.Clear(); mousePositionValue = Vector3.zero;
			Array.Clear(mouseHeld, 0, 3); EndFrame();
		}

		static KeyCode Parse(string name)
		{
			name = name.Trim();
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			if (name == "enter") return KeyCode.KeypadEnter;
			if (name.EndsWith(" arrow")) name = name.Substring(0, name.Length - 6) + "Arrow";
			return Enum.TryParse(name, true, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(string name) { return down.Contains(Parse(name)); }
		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
		public static Vector3 mousePosition { get { return mousePositionValue; } }
		public static Touch[] touches { get { return current.ToArray(); } }
		public static int touchCount { get { return current.Count; } }
	}

	public static class Screen
	{
		/// <summary>Host API: the screen size in pixels.</summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		internal static void Reset() { width = 1280; height = 720; }
	}

	public static class Application
	{
		internal static string loadedLevelNameValue = "";
		/// <summary>Host API: the URLs OpenURL opened and whether Quit was called.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested { get; private set; }

		public static string loadedLevelName { get { return loadedLevelNameValue; } }
		public static int loadedLevel { get { return Math.Max(0, Host.Levels.IndexOf(loadedLevelNameValue)); } }
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("STANDIN_DATA");
				dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "standin-data" : dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		/// <summary>
		/// Unity points this at the game's data folder; here it is an Assets folder made under
		/// persistentDataPath.
		/// </summary>
		public static string dataPath { get { string d = Path.Combine(persistentDataPath, "Assets"); Directory.CreateDirectory(d); return d; } }
		public static void LoadLevel(string name) { Host.RequestLevel(name); }
		public static void LoadLevel(int index) { Host.RequestLevel(Host.Levels[index]); }
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
		public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
		internal static void Reset() { loadedLevelNameValue = ""; OpenedURLs.Clear(); QuitRequested = false; }
	}

	public static class Debug
	{
		/// <summary>Host API: every line logged, in order.</summary>
		public static readonly List<string> Lines = new List<string>();
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Unity logs errors and warnings as their own log types; here they are plain lines with an
		/// Error: or Warning: prefix.
		/// </summary>
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		static void Write(string line) { Lines.Add(line); Console.WriteLine(line); }
	}

	public static class Handheld
	{
		public static int Vibrations { get; internal set; }
		public static void Vibrate() { Vibrations++; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int eq = line.IndexOf('=');
						if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
					}
				return values;
			}
		}

		internal static void Reload() { values = null; }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
			// Every SetInt writes the file at once, where Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
		/// <summary>
		/// Looks only in the registry the host fills, not in the project's Resources folders.
		/// </summary>
		public static Object Load(string path) { return registry.TryGetValue(path, out Object o) ? o : null; }
		public static Object[] LoadAll(string path)
		{
			string prefix = path.TrimEnd('/') + "/";
			return registry.Where(p => p.Key.StartsWith(prefix) || p.Key == path).OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value).ToArray();
		}
		/// <summary>
		/// Does nothing here, where Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
