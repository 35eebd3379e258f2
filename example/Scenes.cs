// Scene builders of the example host: each builds what one Unity scene holds (only what the scripts look
// up) and registers the prefabs Resources serves. Tests build on them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Scenes
{
	static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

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
		Host.Build(() => Host.RegisterPrefab("UAV_Manager Module", Module<UAV_Manager>("UAV_Manager Module")));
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
}
