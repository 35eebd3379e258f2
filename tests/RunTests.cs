/*
 * Exercises a knight run: pre-intro and intro, keys and on-screen controls, each obstacle and item
 * type, the gauge, combo and score, and the debug keys. Most tests use PlayUntil with Only, so
 * every obstacle after the intro's ten monsters has one type, and the press counts are set to
 * reach the first of them. Each Press runs a quarter second, and the positions and gauge ranges
 * asserted depend on that pacing.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Type = KnightGameplay00.ObstacleType;
using State = KnightGameplay00.GameState;

/// <summary>K6: the run, its input, obstacles and items, gauge, combo and score.</summary>
public class RunTests : KnightTest
{
	/// <summary>
	/// During the intro the knight model stands at z -3 beside the first town sign; at Playing it
	/// returns to zero.
	/// </summary>
	[Fact]
	public void K6_ARunGoesThroughPreIntroAndIntroAndAnswersTheKeys()
	{
		SeedVersion();
		StartToLobby();
		Click("Play Button");
		KnightGameplay00 game = RunUntil(State.PreIntro, 3f);
		RunUntil(State.Intro, 2f);
		Host.Run(1.5f);
		Assert.True(Active("Sign"));
		Assert.Equal("Ender Haunt", Text("Town Label"));
		Assert.Equal(new Vector3(0, 0, -3), Obj("Knight Model").transform.localPosition);
		RunUntil(State.Playing, 5f);
		float scenery = SceneryAhead();
		float ground = Obj("Ground").GetComponent<MeshFilter>().mesh.bounds.max.z;
		Assert.Equal(Vector3.zero, Obj("Knight Model").transform.localPosition);
		Assert.True(Obj("Energy Group").activeSelf);
		Host.Run(0.3f);

		// A and JoystickButton1 each kill and advance one position, for 2 points each, giving
		// score 4 and combo 2. D and JoystickButton4 each jump two positions.
		Press(KeyCode.A);
		Press(KeyCode.JoystickButton1);
		Assert.Equal(2, game.GetVPos());
		Assert.Equal("4", Text("Score Label"));
		Assert.Equal("2", Text("Combo Label"));
		Press(KeyCode.D);
		Assert.Equal(4, game.GetVPos());
		Press(KeyCode.JoystickButton4);
		Assert.Equal(6, game.GetVPos());
		// A second later the player, tripod, scenery and ground have all moved forward, and the
		// near mountain has turned.
		Host.Run(1f);
		Assert.True(Obj("Player").transform.position.z > 15f);
		Assert.True(Obj("Tripod").transform.position.z > 15f);
		Assert.True(SceneryAhead() > scenery);
		Assert.True(Obj("Ground").GetComponent<MeshFilter>().mesh.bounds.max.z > ground);
		Assert.NotEqual(Quaternion.identity, Obj("Mountain Near").transform.localRotation);
	}

	/// <summary>
	/// Returns the furthest z among active environment objects; Max throws if no such object is
	/// active.
	/// </summary>
	static float SceneryAhead() { return Host.AllActive().Where(o => o.name.Contains("_Environment ")).Max(o => o.transform.position.z); }

	[Fact]
	public void K6_OnScreenButtonsAndTouchesFollowTheControlMode()
	{
		KnightGameplay00 game = PlayUntil(State.Playing);
		// In the default mode, attack then jump reach 3. A touch at 160,144 advances one more
		// position, while one at 1000,600 does nothing.
		Assert.True(Active("Attack Button") && Active("Jump Button"));
		Assert.False(Active("Jump Button C"));
		Click("Attack Button");
		Host.Run(0.25f);
		Click("Jump Button");
		Host.Run(0.25f);
		Assert.Equal(3, game.GetVPos());
		Host.Touch(160, 144, TouchPhase.Began);
		Host.Run(0.25f);
		Assert.Equal(4, game.GetVPos());
		Host.Touch(1000, 600, TouchPhase.Began);
		Host.Run(0.25f);
		Assert.Equal(4, game.GetVPos());
	}

	[Fact]
	public void K6_GaugeDrainsOverTimeFillsOnKillsAndEmptiesOnHits()
	{
		KnightGameplay00 game = PlayUntil(State.Playing, Only(Type.Bomb));
		// The gauge drains about 7 per second, and each kill adds 0.5 to 2.3.
		float start = Gauge;
		Host.Run(1f);
		Assert.InRange(start - Gauge, 6.5f, 7.5f);
		for (int i = 0; i < 4; i++) Press(KeyCode.A);
		float before = Gauge;
		Press(KeyCode.A);
		Assert.InRange(Gauge - before, 0.5f, 2.3f);
		// Ten kills score 20. The first bomb hit then costs 25 to 27, drops the score to 17 and
		// breaks the combo.
		for (int i = 0; i < 5; i++) Press(KeyCode.A);
		Assert.Equal(20, Score);
		before = Gauge;
		Press(KeyCode.A);
		Assert.InRange(before - Gauge, 25f, 27f);
		Assert.Equal(17, Score);
		Assert.Equal("Break!!!", Text("Combo Label"));
		Press(KeyCode.A);
		Press(KeyCode.A);
		Press(KeyCode.A);
		Press(KeyCode.A);
		Press(KeyCode.Q);
		RunUntil(State.End, 1f);
	}

	/// <summary>
	/// The walls take 9, 5 and 2 hits. After ten kills a jump is blocked at 10, the last hit passes
	/// to 11, and every hit counts toward the max combo of 10 + hits.
	/// </summary>
	[Theory]
	[InlineData(Type.Mons_Shield, 9)]
	[InlineData(Type.Mons_Shield_WOOD, 5)]
	[InlineData(Type.Mons_Shield_A, 2)]
	public void K6_WallsTakeHitByHitAndBlockJumps(Type wall, int hits)
	{
		KnightGameplay00 game = PlayUntil(State.Playing, Only(wall));
		for (int i = 0; i < 10; i++) Press(KeyCode.A);
		Press(KeyCode.D);
		Assert.Equal(10, game.GetVPos());
		for (int i = 1; i < hits; i++) Press(KeyCode.A);
		Assert.Equal(10, game.GetVPos());
		Press(KeyCode.A);
		Assert.Equal(11, game.GetVPos());
		Assert.Equal(10 + hits, game.GetMaxCombo());
	}

	[Fact]
	public void K6_GatesPassOnAttackAndHurtOnJump()
	{
		// Attacking a gate passes it to 11 with under 2.5 lost. Jumping into the next gate reaches
		// 13 but costs 25 to 27 and one vibration.
		KnightGameplay00 game = PlayUntil(State.Playing, Only(Type.Gate));
		for (int i = 0; i < 10; i++) Press(KeyCode.A);
		float before = Gauge;
		Press(KeyCode.A);
		Assert.Equal(11, game.GetVPos());
		Assert.True(Gauge > before - 2.5f);
		Press(KeyCode.A);
		before = Gauge;
		Press(KeyCode.D);
		Assert.Equal(13, game.GetVPos());
		Assert.InRange(before - Gauge, 25f, 27f);
		Assert.Equal(1, Handheld.Vibrations);
	}

	[Fact]
	public void K6_JumpingOverABombExplodesItAndHurts()
	{
		// Nine kills and then a jump over the bomb reach 11 at a cost of 25 to 27. Afterwards the
		// game camera settles back on the play camera.
		KnightGameplay00 game = PlayUntil(State.Playing, Only(Type.Bomb));
		for (int i = 0; i < 9; i++) Press(KeyCode.A);
		float before = Gauge;
		Press(KeyCode.D);
		Assert.Equal(11, game.GetVPos());
		Assert.InRange(before - Gauge, 25f, 27f);
		Host.Run(0.5f);
		Assert.Equal(1, Handheld.Vibrations);
		Host.Run(1f);
		Assert.Equal(Host.Find("Camera Play").transform.position, Host.Find("Game Camera").transform.position);
	}

	[Fact]
	public void K6_ItemsHealPayAndPowerUp()
	{
		// After 80 is drained, a heart taken by attack heals 32 to 34, and a jump to 13 heals 33
		// to 37.
		KnightGameplay00 game = PlayUntil(State.Playing, Only(Type.ENTITY_HEART));
		for (int i = 0; i < 10; i++) Press(KeyCode.A);
		game.energyGauge.DrainByValue(80f);
		float before = Gauge;
		Press(KeyCode.A);
		Assert.InRange(Gauge - before, 32f, 34f);
		before = Gauge;
		Press(KeyCode.D);
		Assert.Equal(13, game.GetVPos());
		Assert.InRange(Gauge - before, 33f, 37f);

		// Each coin pays 50, one from the eleventh attack and one from the jump, and ten coins
		// stand on the track.
		game = PlayUntil(State.Playing, Only(Type.ENTITY_COIN));
		for (int i = 0; i < 11; i++) Press(KeyCode.A);
		Assert.Equal(50, Coins(VCType.SOFTCASH));
		Press(KeyCode.D);
		Host.Run(0.4f);
		Assert.Equal(100, Coins(VCType.SOFTCASH));
		for (int i = 0; i < 4; i++) Press(KeyCode.A);
		Assert.Equal(10, OnTrack("_Coin"));

		game = PlayUntil(State.Playing, Only(Type.ENTITY_HEART_FLOAT));
		for (int i = 0; i < 10; i++) Press(KeyCode.A);
		for (int i = 0; i < 4; i++) { Press(KeyCode.D); Host.Run(0.5f); }
		Assert.Equal(10, OnTrack("_Floating Heart"));

		// Fever's aura and warp show and are gone by 7.5 seconds; the hammer is gone by 6.5
		// seconds.
		game = PlayUntil(State.Playing, Only(Type.ENTITY_FEVER));
		for (int i = 0; i < 11; i++) Press(KeyCode.A);
		Assert.True(Active("Berserk Aura"));
		Assert.True(Active("Warp BG"));
		Host.Run(7.5f);
		Assert.False(Active("Berserk Aura"));

		game = PlayUntil(State.Playing, Only(Type.ENTITY_HAMMER));
		for (int i = 0; i < 11; i++) Press(KeyCode.A);
		Assert.True(Active("Hammer"));
		Host.Run(6.5f);
		Assert.False(Active("Hammer"));
	}

	/// <summary>The pooled items of that name that stand on the track: each shown once, none recycled while ahead.</summary>
	static int OnTrack(string name) { return Host.AllActive().Count(o => o.name.EndsWith(name)); }

	[Fact]
	public void K6_AutoPlayAndDebugKeys()
	{
		// W's auto-play passes 15 within four seconds, and S stops it. T, Q and R in a row leave
		// the run in End.
		KnightGameplay00 game = PlayUntil(State.Playing, Only(Type.Bomb));
		Press(KeyCode.W);
		Host.Run(4f);
		int reached = game.GetVPos();
		Assert.True(reached > 15, "auto-play reached " + reached);
		Press(KeyCode.S);
		Host.Run(1f);
		Assert.Equal(reached, game.GetVPos());
		Press(KeyCode.T);
		Press(KeyCode.Q);
		Press(KeyCode.R);
		Assert.Equal(State.End, game.gameState);
	}

	[Fact]
	public void K6_ComboBuildsTheScoreStack()
	{
		// Auto-play, with R pressed after each second, runs until max combo passes 101, for at
		// most 30 tries; the stack label then reads X2.
		KnightGameplay00 game = PlayUntil(State.Playing);
		Press(KeyCode.W);
		Press(KeyCode.R);
		for (int i = 0; i < 30 && game.GetMaxCombo() <= 101; i++) { Host.Run(1f); Press(KeyCode.R); }
		Assert.True(Active("Score Stack Label"));
		Assert.Equal("X2", Text("Score Stack Label"));
		Assert.Equal(Obj("Score Stack Effect").transform.position, Obj("Score Stack Label").transform.position);
	}
}
