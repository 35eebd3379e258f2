/*
 * Checks the knight scene from boot to the lobby, then the lobby's features: the version check
 * behind Play, settings that last across a restart, the shop, and the exit panel. Seeded files in
 * the data folder supply the version record or the coin count. Several assertions read the state
 * right after a click, before any frame runs, so they depend on the click acting at once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>K1-K4 and K13: boot, play, settings, shop and exit, from the knight scene's start.</summary>
public class LobbyTests : KnightTest
{
	[Fact]
	public void K1_BootFadesInPreloadsPoolsAndOpensTheLobbyWithItsMusic()
	{
		// One frame in, the fade is opaque, loading shows and the chapter is PRELOAD; three
		// seconds later the lobby is in.
		Assert.True(Scenes.Start("knight"));
		Host.Step();
		Assert.Equal(1f, Obj("Fade Image").GetComponent<UIWidget>().alpha);
		Assert.True(Active("Loading Image"));
		Assert.Equal(MasterDirector.Chapter.PRELOAD, MasterDirector.Instance.chapter);
		Host.Run(3f);
		Assert.False(Active("Fade Image"));
		Assert.False(Active("Loading Image"));
		Assert.Equal(MasterDirector.Chapter.LOBBY, MasterDirector.Instance.chapter);
		Assert.True(Active("Lobby UI"));
		Assert.Equal(100f, Obj("Stuff Pools A").GetComponent<GeneralPool>().GetPreloadPercent());
		Assert.Contains(Obj("Speakers").GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "BGM Lobby" && s.volume > 0.3f);

		// A cross-fade to the result song followed by the gameplay song must leave the gameplay
		// track audible.
		RadioController.instance.CrossFadeSong((int)RadioController.Song.Result);
		Host.Run(1f);
		RadioController.instance.PlaySong((int)RadioController.Song.Gameplay);
		Host.Run(1.5f);
		Assert.Contains(Obj("Speakers").GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "BGM Gameplay" && s.volume > 0.3f);
	}

	[Fact]
	public void K2_PlayWithTheSeededVersionFadesToGameplay()
	{
		// With version 1.0.1 seeded, Play reaches gameplay within 1.5 seconds with no notice, and
		// the run is in Intro four seconds later.
		SeedVersion();
		StartToLobby();
		Click("Play Button");
		Host.Run(1.5f);
		Assert.Equal(MasterDirector.Chapter.GAMEPLAY, MasterDirector.Instance.chapter);
		Assert.False(Active("Network Notice"));
		Host.Run(4f);
		Assert.Equal(KnightGameplay00.GameState.Intro, KnightGameplay00.Instance.gameState);
	}

	/// <summary>
	/// A missing database and an older code both make Play show the notice, which hides after about
	/// three seconds while the lobby stays.
	/// </summary>
	[Theory]
	[InlineData(null)]
	[InlineData("0.9")]
	public void K2_WithoutTheVersionTheNoticeShowsThenHides(string code)
	{
		if (code != null) SeedVersion(code);
		StartToLobby();
		Click("Play Button");
		Assert.True(Active("Network Notice"));
		Assert.StartsWith("Can't verify version.", Text("Network Label"));
		Host.Run(3.1f);
		Assert.False(Active("Network Notice"));
		Assert.Equal(MasterDirector.Chapter.LOBBY, MasterDirector.Instance.chapter);
	}

	[Fact]
	public void K3_SettingsTogglesAndControlModeLastAcrossARestart()
	{
		StartToLobby();
		// The shop button's moved position is the assertion's sign that settings opened.
		Vector3 closed = Obj("Shop Button").transform.localPosition;
		Click("Settings Button");
		Host.Run(1f);
		Assert.NotEqual(closed, Obj("Shop Button").transform.localPosition);
		Click("SFX Button");
		Click("BGM Button");
		Assert.Equal("SFX Off", Obj("SFX Button").GetComponent<UI2DSprite>().sprite2D.name);
		Assert.Equal("BGM Off", Obj("BGM Button").GetComponent<UI2DSprite>().sprite2D.name);
		Assert.False(Active("Speakers"));
		// Two right steps reach Mode C, and a right step followed by a left step lands on Mode C
		// again.
		Click("Control Mode Button");
		Click("Control Mode Right");
		Click("Control Mode Right");
		Assert.Equal("Mode C", Text("Control Mode Header"));
		Click("Control Mode Right");
		Click("Control Mode Left");
		Assert.Equal("Mode C", Text("Control Mode Header"));
		Click("Control Mode OK");
		Assert.False(Active("Control Mode"));

		// After a reboot, Mode C's layout shows jump buttons C and D and the attack button, and
		// hides the single jump button.
		StartToLobby();
		Assert.Equal("SFX Off", Obj("SFX Button").GetComponent<UI2DSprite>().sprite2D.name);
		Assert.False(Active("Speakers"));
		Assert.Equal("Mode C", Text("Control Mode Header"));
		Assert.True(Obj("Jump Button C").activeSelf && Obj("Jump Button D").activeSelf && Obj("Attack Button").activeSelf);
		Assert.False(Obj("Jump Button").activeSelf);
	}

	[Fact]
	public void K4_ShopSellsForCoinsAndRefusesWithoutThem()
	{
		// Starting from 2150 coins, the shield and power start cost 300 together, leaving 1850,
		// which is shown as "1,850".
		Seed("playerprefs.txt", "vcurrency01=2150\n");
		StartToLobby();
		Click("Shop Button");
		Host.Run(1.2f);
		Assert.Equal("2000", Text("Revive Price"));
		foreach (string item in new[] { "Buy Shield", "Buy Power Start" })
		{
			Click(item);
			Assert.Equal("Information", Text("Lobby InfoPanelWithImage Header"));
			Click("Lobby InfoPanelWithImage Yes");
			Click("Lobby InfoPanelWithImage OK");
			Host.Run(0.3f);
		}
		Assert.Equal(1850, Coins(VCType.SOFTCASH));
		Assert.Equal("1,850", Text("Coins Label"));
		Assert.Equal("x1", Text("Shield Amount"));
		Assert.Equal("x1", Text("Power Start Amount"));

		// The 2000-coin revive is refused, and both counts stay unchanged.
		Click("Buy Revive");
		Click("Lobby InfoPanelWithImage Yes");
		Assert.Equal("Not enough coins.", Text("Lobby InfoPanel Detail"));
		Assert.Equal(0, Coins(VCType.ITEM_00));
		Assert.Equal(1850, Coins(VCType.SOFTCASH));
		Click("Lobby InfoPanel OK");
		Click("Buy Revive");
		Click("Lobby InfoPanelWithImage No");
		Host.Run(0.3f);
		Assert.False(Active("Lobby InfoPanelWithImage Window"));
		Click("Shop Close");
		Host.Run(0.6f);
		Assert.False(Active("Shop"));
		// The shop's buttons take no click until the shop has run for 1.2 seconds after reopening.
		Click("Shop Button");
		Assert.False(Scenes.Click("Buy Shield"));
		Host.Run(1.2f);
		Click("Buy Shield");
	}

	[Fact]
	public void K13_EscapeOpensTheExitPanelAndTheLoadingAdOpensItsLink()
	{
		Assert.True(Scenes.Start("knight"));
		Host.Step();
		// The loading screen's ad opens exactly one URL.
		Click("Ad Button");
		Assert.Single(Application.OpenedURLs);
		Host.Run(3f);
		// Escape opens the exit panel. No closes it without quitting, and Yes requests quit.
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.True(Active("Exit Panel"));
		Click("Exit No");
		Assert.False(Active("Exit Panel"));
		Assert.False(Application.QuitRequested);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Click("Exit Yes");
		Assert.True(Application.QuitRequested);
	}
}
