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

	protected static void Click(string name) { Assert.True(Scenes.Click(name), "no active " + name); }
	protected static GameObject Obj(string name) { return Host.Find(name); }
	protected static bool Active(string name) { GameObject go = Host.Find(name); return go != null && go.activeInHierarchy; }
	protected static string Text(string name) { return Host.Find(name).GetComponent<UILabel>().text; }
	protected static int Coins(VCType type) { return VirtualCurrency.instance.GetCurrency((int)type); }
}
