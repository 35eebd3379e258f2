// Scene builders of the example host: each builds what one Unity scene holds (only what the scripts look
// up) and registers the prefabs Resources serves. Tests build on them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Scenes
{
	static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
	{
		["knight"] = Knight,
		["admin"] = () => new GameObject("TestPlayerIO").AddComponent<TestPlayerIO>(),
		["adventure"] = Adventure,
		["archery"] = Archery,
		["tiles"] = Archery,
	};

	public static IEnumerable<string> Names { get { return builders.Keys; } }

	/// <summary>Resets the engine, builds the scene and lets level loads build theirs.</summary>
	public static bool Start(string scene)
	{
		if (!builders.ContainsKey(scene)) return false;
		Host.Reset();
		Host.SceneBuilder = level => { if (builders.TryGetValue(level, out Action b)) b(); };
		Host.BuildScene(scene, builders[scene]);
		return true;
	}

	/// <summary>A click on an active object whose collider is enabled, as NGUI sends it (OnClick) and Unity (OnMouseDown), then one frame.</summary>
	public static bool Click(string name)
	{
		GameObject go = Host.Find(name);
		Collider collider = go == null ? null : go.GetComponent<Collider>();
		if (collider == null || !collider.enabled || !go.activeInHierarchy) return false;
		go.SendMessage("OnClick");
		go.SendMessage("OnMouseDown");
		Host.Step();
		return true;
	}

	/// <summary>What the screen shows: active labels and text meshes, then the last IMGUI pass.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in Host.AllActive())
		{
			foreach (UILabel l in go.GetComponents<UILabel>().Where(l => l.enabled)) sb.AppendLine("label " + go.name + ": " + l.text);
			foreach (TextMesh t in go.GetComponents<TextMesh>()) sb.AppendLine("text " + go.name + ": " + t.text);
		}
		foreach (GUI.Control c in Host.Drawn) sb.AppendLine("gui " + c);
		return sb.ToString();
	}

	/// <summary>Registers the module prefabs Resources serves to Jalratra_ModuleMono's InternalCallInstance.</summary>
	public static void RegisterModules()
	{
		Host.Build(() =>
		{
			Host.RegisterPrefab("UAV_Manager Module", Module<UAV_Manager>("UAV_Manager Module"));
			Host.RegisterPrefab("KnightGameplay Module", Module<KnightGameplay00>("KnightGameplay Module"));
			GameObject facebook = Module<FacebookModule>("Facebook Module");
			facebook.GetComponent<FacebookModule>().jalnovexAPI = facebook.AddComponent<JalnovexFacebookAPI>();
			Host.RegisterPrefab("Facebook Module", facebook);
		});
	}

	static GameObject Module<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<T>();
		return go;
	}

	/// <summary>Makes a child GameObject, as a scene's hierarchy holds it.</summary>
	public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	static GameObject Go(string name, GameObject parent = null, Vector3 localPosition = default) { return Child(parent, name, localPosition); }
	static Transform T(GameObject parent, string name, Vector3 localPosition = default) { return Child(parent, name, localPosition).transform; }
	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(Go(name, parent));
		label.text = text;
		return label;
	}

	const int UILayerIndex = 5;

	/// <summary>An NGUI button: a collider and the project's button script, clicked by name.</summary>
	static Jalratra_NGUIButton Button(GameObject parent, string name)
	{
		GameObject go = Go(name, parent);
		go.layer = UILayerIndex;
		Add<BoxCollider>(go);
		return Add<Jalratra_NGUIButton>(go);
	}

	/// <summary>Missing art: a blank placeholder of the size asked for.</summary>
	static Texture2D Art(string name, int width = 64, int height = 64) { return new Texture2D(width, height) { name = name }; }
	static Sprite SpriteArt(string name) { return Sprite.Create(name, 64, 64); }
}
