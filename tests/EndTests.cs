/*
 * Drives the knight scene through boss fights, the end of a run with and without a revive,
 * pausing, the items used in play, and the result screen. Each test boots with PlayUntil and then
 * feeds keys and clicks to the Host while simulated time runs, so every assertion depends on the
 * frames run before it. Seeded playerprefs lines stock the item counts that the assertions later
 * read. Only narrows the obstacles after the intro.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Type = KnightGameplay00.ObstacleType;
using State = KnightGameplay00.GameState;
using Chapter = MasterDirector.Chapter;

/// <summary>K7-K11: boss, end and revive, pause, items and the result screen.</summary>
public class EndTests : KnightTest
{
	/// <summary>
	/// Starts auto-play with W, then presses R after each simulated second, for up to 80 tries,
	/// until the boss cut-scene state comes; the assert fails the test if it never does.
	/// </summary>
	static void AutoPlayToBoss(KnightGameplay00 game)
	{
		Press(KeyCode.W);
		for (int i = 0; i < 80 && game.gameState != State.CutScene; i++) { Press(KeyCode.R); Host.Run(1f); }
		Assert.Equal(State.CutScene, game.gameState);
	}

	[Fact]
	public void K7_BossesAreBeatenForScoreAndANewTownOrWinThenEndTheRun()
	{
		// Only monsters follow the intro, so auto-play meets one obstacle type on its way to the
		// boss.
		KnightGameplay00 game = PlayUntil(State.Playing, Only(Type.Monster));
		AutoPlayToBoss(game);
		// The first boss comes past position 100; the second, further below, comes past 200.
		Assert.True(game.GetVPos() > 100);
		WaitFor(() => Active("Boss Gauge Group"), 3f, "boss gauge");
		Assert.Equal("Boss\nBattle!!", Text("Announce Label"));
		int before = Score;
		// Attacks every two frames, at most 60 times, until the boss score is announced; the boss
		// must be worth at least 400 points.
		for (int i = 0; i < 60 && !Text("Announce Label").StartsWith("Boss Score"); i++) { Host.PressKey(KeyCode.A); Host.Step(); Host.Step(); }
		WaitFor(() => Text("Announce Label").StartsWith("Boss Score"), 5f, "boss score");
		Assert.True(Score >= before + 400, "score " + before + " -> " + Score);
		WaitFor(() => Active("Separator Group"), 4f, "stage separator");
		// Beating the first boss moves the run to theme 1, whose ground, sky and town name are
		// checked.
		WaitFor(() => game.GetThemeIndex() == 1, 5f, "next theme");
		Assert.Equal("Ground Center 1", Obj("Ground Atlas").GetComponent<CW_PackTextures>().textures[0].name);
		Assert.Equal("Sky Night", Obj("Sky").GetComponent<SpriteRenderer>().sprite.name);
		RunUntil(State.Playing, 3f);
		Assert.Equal("Shadowy Chambers", Text("Town Label"));
		Assert.False(Active("Separator Group"));

		// The second boss ends the run in Defeat, and the theme stays at 1.
		Host.Run(0.3f);
		AutoPlayToBoss(game);
		Assert.True(game.GetVPos() > 200);
		RunUntil(State.End, 12f);
		Assert.Equal("Defeat", Text("Announce Label"));
		Assert.Equal(1, game.GetThemeIndex());
		EnviSceneDirector scenery = Obj("EnviSceneDirector").GetComponent<EnviSceneDirector>();
		scenery.sceneIndex = Scenes.Themes;
		Assert.Equal(0, scenery.sceneIndex);
	}

	[Fact]
	public void K8_AnOwnedReviveIsOfferedAndSpentOnYes()
	{
		// One revive is seeded. At 2.2 seconds after Q the panel offers it, and Yes spends it and
		// restarts play with a nearly full gauge. A second Q, with no revive left, reaches the
		// result within 3.2 seconds.
		Seed("playerprefs.txt", "vcurrency03=1\n");
		KnightGameplay00 game = PlayUntil(State.Playing);
		Press(KeyCode.Q);
		Assert.Equal(State.End, game.gameState);
		Host.Run(2.2f);
		Assert.Equal("Use Revive?", Text("Gameplay InfoPanel Detail"));
		Click("Gameplay InfoPanel Yes");
		Assert.Equal(0, Coins(VCType.ITEM_00));
		RunUntil(State.Playing, 1f);
		Assert.True(Gauge > 95f);
		Host.Run(0.3f);
		Press(KeyCode.Q);
		Host.Run(3.2f);
		Assert.Equal(Chapter.RESULT, MasterDirector.Instance.chapter);
	}

	[Fact]
	public void K8_NoToTheReviveGoesToTheResult()
	{
		// Answering No leaves the revive unspent and leads to the result.
		Seed("playerprefs.txt", "vcurrency03=1\n");
		PlayUntil(State.Playing);
		Press(KeyCode.Q);
		Host.Run(2.2f);
		Click("Gameplay InfoPanel No");
		Host.Run(1.5f);
		Assert.Equal(Chapter.RESULT, MasterDirector.Instance.chapter);
		Assert.Equal(1, Coins(VCType.ITEM_00));
	}

	[Fact]
	public void K8_WithoutARevive_RWithinTwoSecondsRevives_ElseTheResultFollows()
	{
		// R one second after the end revives, and so does RequestRestart. The third end is left
		// alone: at 2.2 seconds it is still gameplay, and by 3.2 seconds it is the result.
		KnightGameplay00 game = PlayUntil(State.Playing);
		Press(KeyCode.Q);
		Host.Run(1f);
		Host.PressKey(KeyCode.R);
		RunUntil(State.Playing, 1f);
		Host.Run(0.3f);
		Press(KeyCode.Q);
		game.RequestRestart();
		RunUntil(State.Playing, 1f);
		Host.Run(0.3f);
		Press(KeyCode.Q);
		Host.Run(2.2f);
		Assert.Equal(Chapter.GAMEPLAY, MasterDirector.Instance.chapter);
		Host.Run(1f);
		Assert.Equal(Chapter.RESULT, MasterDirector.Instance.chapter);
	}

	[Fact]
	public void K8_ANewBestIsSavedToTheGameDatabase()
	{
		PlayUntil(State.Playing);
		// Five kills at 2 points each give a best of 10, which is written to bigdb.json while the
		// saving notice shows.
		for (int i = 0; i < 5; i++) Press(KeyCode.A);
		Press(KeyCode.Q);
		Host.Run(2.1f);
		Assert.Equal("Saving Best Score . . .", Text("Network Label"));
		string db = File.ReadAllText(Path.Combine(dataFolder, "bigdb.json"));
		Assert.Contains("\"bestscore\": 10", db);
		Host.Run(0.5f);
		Assert.False(Active("Network Notice"));
	}

	[Fact]
	public void K9_PauseStopsTimeAndResumesOrReturnsToTheLobby()
	{
		KnightGameplay00 game = PlayUntil(State.Playing);
		// A timeScale of 0 freezes the gauge for the paused second, and after Resume the gauge
		// drains again.
		Click("Pause Button");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Active("Pause Menu"));
		float gauge = Gauge;
		Host.Run(1f);
		Assert.Equal(gauge, Gauge);
		Click("Resume Button");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Active("Pause Menu"));
		Host.Run(0.5f);
		Assert.True(Gauge < gauge);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.True(Active("Pause Menu"));
		Click("Back To Menu Button");
		Assert.Equal(State.EndToMenu, game.gameState);
		Host.Run(2.5f);
		Assert.Equal(Chapter.LOBBY, MasterDirector.Instance.chapter);
	}

	[Fact]
	public void K10_PowerStartLaunchesTheAutoAttackBurst()
	{
		// Clicking the shown Power Start spends the item and lights the aura; within 2.6 seconds
		// the burst reaches position 20 or beyond.
		Seed("playerprefs.txt", "vcurrency04=1\n");
		KnightGameplay00 game = PlayUntil(State.Playing);
		Host.Run(1.5f);
		Assert.True(Active("Power Start Button"));
		Assert.False(Active("Power Start Aura"));
		Assert.Equal(Obj("Power Start Shown").transform.localPosition, Obj("Power Start Group").transform.localPosition);
		Click("Power Start Button");
		Assert.Equal(0, Coins(VCType.ITEM_01));
		Assert.True(Active("Power Start Aura"));
		Host.Run(2.6f);
		Assert.True(game.GetVPos() >= 20, "burst reached " + game.GetVPos());
		Assert.False(Active("Power Start Aura"));
		Host.Run(1f);
		Assert.True(Gauge > 95f);
	}

	[Fact]
	public void K10_TheNullStoneAbsorbsOneHitThenIsSpent()
	{
		// The eleventh attack meets the first bomb. The Null Stone absorbs that hit at a cost
		// under 2 and is spent; the next bomb hit costs the usual 25 to 27.
		Seed("playerprefs.txt", "vcurrency05=1\n");
		KnightGameplay00 game = PlayUntil(State.Playing, Only(Type.Bomb));
		Assert.True(Active("Null Stone"));
		Host.Run(0.3f);
		Assert.Equal(Vector3.one, Obj("Null Stone").transform.localScale);
		for (int i = 0; i < 10; i++) Press(KeyCode.A);
		float before = Gauge;
		Press(KeyCode.A);
		Assert.True(Gauge > before - 2f);
		Assert.Equal(0, Coins(VCType.ITEM_02));
		Assert.False(Active("Null Stone"));
		Host.Run(1f);
		Assert.Equal("Shield Break!", Text("Announce Label"));
		Press(KeyCode.A);
		before = Gauge;
		Press(KeyCode.A);
		Assert.InRange(before - Gauge, 25f, 27f);
	}

	[Fact]
	public void K11_TheResultShowsTheRunAndPaysTheCoins()
	{
		KnightGameplay00 game = PlayUntil(State.Playing);
		// Ten kills make score and best 20, max combo 10 and 2 coins, paid into soft cash.
		for (int i = 0; i < 10; i++) Press(KeyCode.A);
		Press(KeyCode.Q);
		Host.Run(3.5f);
		Assert.Equal(Chapter.RESULT, MasterDirector.Instance.chapter);
		Assert.Equal("20", Text("Result Score"));
		Assert.Equal("20", Text("Result Best"));
		Assert.Equal("10", Text("Max Combo"));
		Assert.Equal("2", Text("Coins Earned"));
		Assert.Equal(2, Coins(VCType.SOFTCASH));
		Assert.StartsWith("Time 00:0", Text("Time Used"));
		Assert.Equal("Result Avatar 0", Obj("Result Avatar").GetComponent<UI2DSprite>().sprite2D.name);
		Host.Run(3f);
		Assert.True(Active("New Record"));

		// A replay with one kill scores 2, below the best of 20, so New Record stays hidden.
		Click("Replay Button");
		Host.Run(1.5f);
		Assert.Equal(Chapter.GAMEPLAY, MasterDirector.Instance.chapter);
		RunUntil(State.Playing, 10f);
		Host.Run(0.3f);
		Press(KeyCode.A);
		Press(KeyCode.Q);
		Host.Run(3.5f);
		Assert.Equal("2", Text("Result Score"));
		Assert.Equal("Result Avatar 6", Obj("Result Avatar").GetComponent<UI2DSprite>().sprite2D.name);
		Host.Run(3f);
		Assert.False(Active("New Record"));
		Click("Home Button");
		Host.Run(1.5f);
		Assert.Equal(Chapter.LOBBY, MasterDirector.Instance.chapter);
	}
}
