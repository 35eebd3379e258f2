/*
 * Drives the adventure scene through the test host. Each test loads the scene, advances simulated
 * time with Host.Run or Host.Step, and feeds in touches, keys and GUI clicks. It then checks the
 * shared singletons GameplayDirector.controller, MonsterSpawner.controller and
 * PlayerGPStat.sharedInstance. Start waits out loading until the state is Play, and the helpers
 * read the player transform, the stage stats and the knight animator's actionId. Monsters for a
 * check are fetched from the spawner's pool and registered in its list by hand, so the test
 * decides where they stand.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = GameplayDirector.GameState;

/// <summary>V1-V3: the adventure prototype from its scene's start.</summary>
public class AdventureTests : EngineTest
{
	/// <summary>
	/// Runs four seconds after loading, past the Preload phase that V1 still sees at 1.5 seconds,
	/// and fails the test if play has not begun.
	/// </summary>
	GameplayDirector Start()
	{
		Assert.True(Scenes.Start("adventure"));
		Host.Run(4f);
		Assert.Equal(State.Play, GameplayDirector.controller.gameState);
		return GameplayDirector.controller;
	}

	static string Text(string name) { return Host.Find(name).GetComponent<TextMesh>().text; }
	static Transform Player { get { return Host.Find("Player").transform; } }
	static PlayerStageStat Stat { get { return GameplayDirector.controller.stageStat; } }
	/// <summary>
	/// The tests tell the knight's action by this integer: 1 after a Z press, 2 for the following
	/// attack, 4 after a bullet hit, 9 for a downward joystick, -1 once the touch ends.
	/// </summary>
	static int Action { get { return Host.Find("Knight Model").GetComponent<Animator>().GetInteger("actionId"); } }

	static GameObject SpawnMonsterAt(float z)
	{
		// Pool slot 0 holds monsters and slot 1 holds bullets, as the bullet test shows. The
		// monster is added to the spawner's list so that GetMonsterList, read by PetDamage and the
		// count checks, includes it.
		GameObject monster = MonsterSpawner.controller.pool.FetchObjectFromPool(0);
		monster.transform.position = new Vector3(0, 1, z);
		MonsterSpawner.controller.GetMonsterList().Add(monster);
		return monster;
	}

	static int PetDamage()
	{
		// Totals the damage dealt as three per kill plus what each live monster has lost from 3
		// hp. For example, two kills and one live monster at hp 1 give 6 + 2 = 8.
		return Stat.monsterKilled * 3 + MonsterSpawner.controller.GetMonsterList().Where(m => m.activeSelf).Sum(m => 3 - m.GetComponentInChildren<MonsterHitCollider>().hp);
	}

	[Fact]
	public void V1_LoadingPlaysAndTheConsoleSetsTheGame()
	{
		Assert.True(Scenes.Start("adventure"));
		Host.Run(1.5f);
		// At 1.5 seconds the scene is still in Preload with the loading label showing; by 4
		// seconds in all, the label reads 100.00% and the panel is hidden.
		Assert.Equal(State.Preload, GameplayDirector.controller.gameState);
		Assert.StartsWith("Loading...", Text("Loading Label"));
		Host.Run(2.5f);
		Assert.Equal("Loading...100.00%", Text("Loading Label"));
		Assert.Equal(State.Play, GameplayDirector.controller.gameState);
		Assert.False(Host.Find("Loading Panel").activeSelf);
		Host.Run(3f);
		// Three more seconds bring the CCTV camera to the near viewpoint.
		Assert.Equal(Host.Find("CCTV Near").transform.position, Host.Find("CCTV Camera").transform.position);

		// Before the settings open, the GUI draws only the Setting button; two frames after the
		// click it draws 20 textures, four scrollbars and Exit.
		Assert.Equal(new[] { "Setting" }, Host.Drawn.Select(c => c.Text));
		Host.ClickGUI("Setting");
		Host.Step();
		Host.Step();
		Assert.Equal(20, Host.Drawn.Count(c => c.Kind == "Texture"));
		Assert.Equal(4, Host.Drawn.Count(c => c.Kind.StartsWith("Scrollbar")));
		Assert.Contains(Host.Drawn, c => c.Text == "Exit");
		Assert.True(Scenes.Click("Pet Button"));
		// The four typed values go to GUI fields 0 to 3. Two frames later they show up as agi 5,
		// pet sight 50, attack interval 0.8 and spawn rate 3, and the AGI label prints two
		// decimals.
		Host.TypeGUI(0, "0.5");
		Host.TypeGUI(1, "0.5");
		Host.TypeGUI(2, "0.8");
		Host.TypeGUI(3, "0.6");
		Host.Step();
		Host.Step();
		Assert.Equal(5, PlayerGPStat.sharedInstance.agi);
		Assert.Equal(50f, PlayerGPStat.sharedInstance.petSightSqrDistance, 3);
		Assert.Equal(0.8f, PlayerGPStat.sharedInstance.petAttackInterval, 3);
		Assert.Equal(3f, MonsterSpawner.controller.spawnRate, 3);
		Assert.Contains(Host.Drawn, c => c.Text == "AGI : 5.00");

		// Keys 3, 1 and 2 switch the state to Pause, Preload and Play, each within one frame.
		foreach (var (key, state) in new[] { (KeyCode.Alpha3, State.Pause), (KeyCode.Alpha1, State.Preload), (KeyCode.Alpha2, State.Play) })
		{
			Host.PressKey(key);
			Host.Step();
			Assert.Equal(state, GameplayDirector.controller.gameState);
		}
		Host.PressKey(KeyCode.H);
		Host.Step();
		Assert.Equal(49, Stat.hp);
	}

	[Fact]
	public void V2_TheJoystickWalksRushesAndCrouchesAndTheSwordSwings()
	{
		Start();
		float z = Player.position.z;
		// A touch that starts at (200, 300) and moves 60 pixels right walks the player 6 to 9
		// units along +z in one second. Moving it to 200 pixels from the start then gains more
		// than 12 units in the next second.
		Host.Touch(200, 300, TouchPhase.Began);
		Host.Touch(260, 300, TouchPhase.Moved);
		Host.Run(1f);
		float walked = Player.position.z - z;
		Assert.InRange(walked, 6f, 9f);
		Host.Touch(400, 300, TouchPhase.Moved);
		Host.Run(1f);
		Assert.True(Player.position.z - z - walked > 12f);
		// Moving the finger 100 pixels down sets action 9 within two frames. Lifting it brings
		// back action -1 and leaves the player at height 1.
		Host.Touch(200, 200, TouchPhase.Moved);
		Host.Step();
		Host.Step();
		Assert.Equal(9, Action);
		Host.Touch(200, 300, TouchPhase.Ended);
		Host.Run(0.2f);
		Assert.Equal(-1, Action);
		Assert.Equal(1f, Player.position.y, 2);
		Host.Run(4f);
		Assert.True(Host.Find("Main Camera").transform.position.z > Player.position.z);
		// A short drag released far to the right, at x 700, must leave the player standing still
		// half a second later, to two decimal places.
		Host.Touch(200, 300, TouchPhase.Began);
		Host.Touch(260, 300, TouchPhase.Moved);
		Host.Run(0.3f);
		Host.Touch(700, 300, TouchPhase.Ended);
		Host.Run(0.2f);
		z = Player.position.z;
		Host.Run(0.5f);
		Assert.Equal(z, Player.position.z, 2);

		// The sword collider is on only during a swing: Z turns it on with action 1, and 0.6
		// seconds later it is off again.
		Collider blade = Host.Find("Sword").GetComponent<Collider>();
		Assert.False(blade.enabled);
		Host.PressKey(KeyCode.Z);
		Host.Step();
		Assert.True(blade.enabled);
		Assert.Equal(1, Action);
		Host.Run(0.6f);
		Assert.False(blade.enabled);
		Host.Find("Player").GetComponent<MovementController>().attackKey = true;
		Host.Step();
		Assert.Equal(2, Action);

		MonsterSpawner.controller.maxMonster = 0;
		Host.Run(0.6f);
		// Dragging 60 pixels left for 0.3 seconds turns the player toward -z, so the monster at
		// 1.2 units lower z is the one in front. One Z swing takes it from 3 to 2 hp and leaves
		// the one behind at 3.
		Host.Touch(200, 300, TouchPhase.Began);
		Host.Touch(140, 300, TouchPhase.Moved);
		Host.Run(0.3f);
		Host.Touch(200, 300, TouchPhase.Ended);
		Host.Run(0.2f);
		GameObject ahead = SpawnMonsterAt(Player.position.z - 1.2f), behind = SpawnMonsterAt(Player.position.z + 1.2f);
		Host.PressKey(KeyCode.Z);
		Host.Run(0.3f);
		Assert.Equal(2, ahead.GetComponentInChildren<MonsterHitCollider>().hp);
		Assert.Equal(3, behind.GetComponentInChildren<MonsterHitCollider>().hp);
	}

	[Fact]
	public void V2_BulletsHurtBlinkAndFinallyKill()
	{
		Start();
		GeneralPool pool = MonsterSpawner.controller.pool;
		// A bullet placed 10 units in front of the player is inactive after 0.7 seconds.
		Vector3 far = Player.position + Vector3.forward * 10f;
		GameObject shot = pool.FetchObjectFromPool(1);
		shot.transform.position = far;
		Host.Run(0.7f);
		Assert.False(shot.activeSelf);
		// Fetches up to eight more bullets and parks each at the same spot. It stops when the pool
		// is empty or hands back shot, which is then placed far again and must be active and
		// moving toward lower z 0.1 seconds later.
		for (int i = 0; i < 8 && pool.FetchObjectFromPool(1) is GameObject next && next != shot; i++) next.transform.position = far;
		shot.transform.position = far;
		Host.Run(0.1f);
		Assert.True(shot.activeSelf);
		Assert.True(shot.transform.position.z < far.z);
		Host.Run(0.7f);

		// A 10-damage bullet on the player takes hp from 100 to 90, sets action 4 and turns the
		// CharacterController off within the same frame.
		GameObject bullet = MonsterSpawner.controller.pool.FetchObjectFromPool(1);
		bullet.GetComponent<MonsterBullet>().damage = 10;
		bullet.transform.position = Player.position;
		Host.Step();
		Assert.Equal(90, Stat.hp);
		Assert.Equal(4, Action);
		Assert.False(Host.Find("Player").GetComponent<CharacterController>().enabled);
		// 0.15 seconds into the blink, either the model is hidden or the controller is still off;
		// one second later both are back.
		Host.Run(0.15f);
		Assert.False(Host.Find("Knight Model").activeSelf && Host.Find("Player").GetComponent<CharacterController>().enabled);
		Host.Run(1f);
		Assert.True(Host.Find("Knight Model").activeSelf);
		Assert.True(Host.Find("Player").GetComponent<CharacterController>().enabled);

		// At 10 hp a second 10-damage bullet ends the game with hp 0, state ResultLose and action
		// 5 or 6.
		Stat.hp = 10;
		bullet = MonsterSpawner.controller.pool.FetchObjectFromPool(1);
		bullet.GetComponent<MonsterBullet>().damage = 10;
		bullet.transform.position = Player.position;
		Host.Step();
		Assert.Equal(0, Stat.hp);
		Assert.Equal(State.ResultLose, GameplayDirector.controller.gameState);
		Assert.True(Action == 5 || Action == 6);
	}

	[Fact]
	public void V3_SwordKillsBuildCombosAndBerserk()
	{
		Start();
		MonsterSpawner.controller.maxMonster = 0;
		// 1000 hp keeps the player alive through the kills that follow.
		Stat.hp = 1000;
		for (int i = 0; i < 3; i++)
		{
			GameObject monster = SpawnMonsterAt(Player.position.z + 1.5f);
			// Allows up to three swings per monster, 0.6 seconds apart. After each swing the
			// monster is put back 1.5 units ahead of the player.
			for (int hit = 0; hit < 3 && monster.activeSelf; hit++)
			{
				Host.PressKey(KeyCode.Z);
				Host.Run(0.6f);
				monster.transform.position = new Vector3(0, 1, Player.position.z + 1.5f);
			}
			Assert.False(monster.activeSelf);
		}
		// Three kills in a row give combo 3, turn on berserk with a 0.25 attack interval and show
		// the aura; 5.5 seconds later berserk has ended.
		Assert.Equal(3, Stat.monsterKilled);
		Assert.Equal(3, Stat.combo);
		Assert.Equal("Combo 3", Text("Combo Label"));
		Assert.True(PlayerGPStat.sharedInstance.isBerserk);
		Assert.Equal(0.25f, PlayerGPStat.sharedInstance.GetAttackInterval(), 3);
		Assert.True(Host.Find("Berserk Aura").activeSelf);
		Host.Run(5.5f);
		Assert.False(PlayerGPStat.sharedInstance.isBerserk);

		// A monster placed 4.5 units ahead is hunting within half a second. Stun holds it in place
		// for the next half second, and after a second Stun plus one more second it hunts again.
		GameObject hunter = SpawnMonsterAt(Player.position.z + 4.5f);
		MonsterStateMachine brain = hunter.GetComponent<MonsterStateMachine>();
		Host.Run(0.5f);
		Assert.Equal(MonsterStateMachine.StateMC.Hunt, brain.stateMC);
		brain.Stun();
		float z = hunter.transform.position.z;
		Host.Run(0.5f);
		Assert.Equal(z, hunter.transform.position.z, 2);
		brain.Stun();
		Host.Run(1f);
		Assert.Equal(MonsterStateMachine.StateMC.Hunt, brain.stateMC);
	}

	[Fact]
	public void V3_MonstersSpawnHuntAndThePetFightsUntilTheSceneFreezes()
	{
		Start();
		// Twenty seconds of normal spawning must leave between one and maxMonster monsters active,
		// all within 40 units of the player along z.
		Host.Run(20f);
		int count = MonsterSpawner.controller.GetMonsterList().Count(m => m.activeSelf);
		Assert.InRange(count, 1, MonsterSpawner.controller.maxMonster);
		Assert.All(MonsterSpawner.controller.GetMonsterList(), m => Assert.InRange(Mathf.Abs(m.transform.position.z - Player.position.z), 0f, 40f));

		// A monster 2.5 units ahead hunts and must have hurt the player within 3.5 seconds; the
		// failure message prints the values needed to see why it did not.
		GameObject hunter = SpawnMonsterAt(Player.position.z + 2.5f);
		MonsterStateMachine brain = hunter.GetComponent<MonsterStateMachine>();
		Host.Run(0.5f);
		Assert.Equal(MonsterStateMachine.StateMC.Hunt, brain.stateMC);
		Host.Run(3f);
		Assert.True(Stat.hp < 100, "hp " + Stat.hp + " " + GameplayDirector.controller.gameState + " " + brain.stateMC + " " + hunter.activeSelf + " " + hunter.transform.position + " " + Player.position);

		// Opening Setting and clicking Pet Button shows the pet, and the PetDamage total must then
		// grow over six seconds.
		Host.ClickGUI("Setting");
		Host.Step();
		Assert.True(Scenes.Click("Pet Button"));
		Host.Run(0.5f);
		Assert.True(Host.Find("Pet").activeSelf);
		int damage = PetDamage();
		Host.Run(6f);
		Assert.True(PetDamage() > damage);

		// Key 3 pauses the game, as in V1. The pet status reads Freeze, and for five seconds the
		// spawner's list stops growing and the pet stays where it was.
		Host.PressKey(KeyCode.Alpha3);
		Host.Step();
		Assert.Equal("Freeze", Text("Pet Status"));
		int spawned = MonsterSpawner.controller.GetMonsterList().Count;
		Vector3 pet = Host.Find("Pet").transform.position;
		Host.Run(5f);
		Assert.Equal(spawned, MonsterSpawner.controller.GetMonsterList().Count);
		Assert.Equal(pet, Host.Find("Pet").transform.position);
	}
}
