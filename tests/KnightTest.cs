using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Starts the example's knight scene on seeded data.</summary>
public abstract class KnightTest : EngineTest
{
	protected void Seed(string file, string text)
	{
		Directory.CreateDirectory(dataFolder);
		File.WriteAllText(Path.Combine(dataFolder, file), text);
	}

	protected void SeedVersion(string code = "1.0.1") { Seed("bigdb.json", "{\"LevelData\":{\"versioncheck\":{\"code\":\"" + code + "\"}}}"); }

	/// <summary>Boots the game and runs until the lobby is in.</summary>
	protected void StartToLobby()
	{
		Assert.True(Scenes.Start("knight"));
		Host.Run(3f);
		Assert.Equal(MasterDirector.Chapter.LOBBY, MasterDirector.Instance.chapter);
	}

	/// <summary>From a fresh start with the version seeded (unless the test seeded its database): Play, then frames until the run reaches that state.</summary>
	protected KnightGameplay00 PlayUntil(KnightGameplay00.GameState state, float[] order = null)
	{
		if (!File.Exists(Path.Combine(dataFolder, "bigdb.json"))) SeedVersion();
		UnityEngine.Random.InitState(7);
		StartToLobby();
		if (order != null) PossibilityManager.Instance.orderArray[0].chanceArray = order;
		Click("Play Button");
		RunUntil(state, 15f);
		if (state == KnightGameplay00.GameState.Playing) Host.Run(0.3f);
		return KnightGameplay00.Instance;
	}

	protected static KnightGameplay00 RunUntil(KnightGameplay00.GameState state, float seconds)
	{
		for (float t = 0; t < seconds && KnightGameplay00.Instance.gameState != state; t += Host.FrameStep) Host.Step();
		Assert.Equal(state, KnightGameplay00.Instance.gameState);
		return KnightGameplay00.Instance;
	}

	protected static void WaitFor(System.Func<bool> condition, float seconds, string what)
	{
		for (float t = 0; t < seconds && !condition(); t += Host.FrameStep) Host.Step();
		Assert.True(condition(), what);
	}

	/// <summary>A key press as the player gives it, and the frames the game takes to act on it.</summary>
	protected static void Press(KeyCode key)
	{
		Host.PressKey(key);
		Host.Run(0.25f);
	}

	/// <summary>Only this obstacle type (KnightGameplay00.ObstacleType) comes after the intro's ten monsters.</summary>
	protected static float[] Only(KnightGameplay00.ObstacleType type)
	{
		float[] order = new float[13];
		order[(int)type - 1] = 1f;
		return order;
	}

	protected static int Score { get { return ScoreManager.instance.GetScore(0); } }
	protected static float Gauge { get { return KnightGameplay00.Instance.energyGauge.gauge; } }

	protected static void Click(string name) { Assert.True(Scenes.Click(name), "no clickable " + name); }
	protected static GameObject Obj(string name) { return Host.Find(name); }
	protected static bool Active(string name) { GameObject go = Host.Find(name); return go != null && go.activeInHierarchy; }
	protected static string Text(string name) { return Host.Find(name).GetComponent<UILabel>().text; }
	protected static int Coins(VCType type) { return VirtualCurrency.instance.GetCurrency((int)type); }
}
