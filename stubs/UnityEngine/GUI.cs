// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout): each OnGUI pass records the controls drawn,
// in order; a Button or Toggle answers true on the pass after the host clicked its text, and a TextField or
// HorizontalScrollbar returns what the host typed into it.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public sealed class GUILayoutOption { }

	public class GUI
	{
		public delegate void WindowFunction(int id);

		/// <summary>Host API: one control drawn in an OnGUI pass.</summary>
		public sealed class Control
		{
			public string Kind, Text;
			public Rect Rect;
			public override string ToString() { return Kind + " \"" + Text + "\""; }
		}

		internal static List<Control> drawn = new List<Control>();
		static List<Control> pass = new List<Control>();
		internal static string pendingClick;
		static string clickNow;
		internal static readonly Dictionary<int, string> pendingTyping = new Dictionary<int, string>();
		static Dictionary<int, string> typingNow = new Dictionary<int, string>();
		static int fieldIndex;

		public static Color color { get; set; } = Color.white;

		internal static void BeginPass()
		{
			pass = new List<Control>();
			clickNow = pendingClick; pendingClick = null;
			typingNow = new Dictionary<int, string>(pendingTyping); pendingTyping.Clear();
			fieldIndex = 0;
		}
		internal static void EndPass() { drawn = pass; }
		internal static void Reset() { drawn = new List<Control>(); pass = drawn; pendingClick = clickNow = null; pendingTyping.Clear(); typingNow.Clear(); color = Color.white; }

		internal static void Record(string kind, string text, Rect rect) { pass.Add(new Control { Kind = kind, Text = text, Rect = rect }); }

		internal static bool Clicked(string kind, string text, Rect rect)
		{
			Record(kind, text, rect);
			if (clickNow == null || clickNow != text) return false;
			clickNow = null;
			return true;
		}

		internal static string Field(string kind, string text, Rect rect)
		{
			int n = fieldIndex++;
			if (typingNow.TryGetValue(n, out string typed)) { typingNow.Remove(n); text = typed; }
			Record(kind + "#" + n, text, rect);
			return text;
		}

		public static bool Button(Rect position, string text) { return Clicked("Button", text, position); }
		public static bool Toggle(Rect position, bool value, string text) { return Clicked("Toggle" + (value ? "[x]" : "[ ]"), text, position) ? !value : value; }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", image != null ? image.name : "", position); }
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
		{
			string typed = Field("Scrollbar", value.ToString(CultureInfo.InvariantCulture), position);
			return float.TryParse(typed, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? Mathf.Clamp(v, leftValue, rightValue) : value;
		}
		/// <summary>
		/// func runs at once and the rect comes back unchanged, so a window cannot be dragged as
		/// with GUI.DragWindow in Unity.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("Window", text, clientRect);
			func(id);
			return clientRect;
		}
		/// <summary>
		/// Returns the position given, so the view never scrolls and nothing is clipped to it.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public class GUILayout
	{
		/// <summary>
		/// Layout options are ignored and each layout control gets an empty rect.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked("Button", text, new Rect()); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("Label", text, new Rect()); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field("TextField", text, new Rect()); }
	}
}
