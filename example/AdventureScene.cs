// The adventure prototype's scene: GameplayDirector and the parts it waits for, the player with sword and
// health, the cameras, the monster spawner's pool, the pet, the joystick and the developer console.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void Adventure()
	{
		// Particle registers each of these objects as a prefab and returns it. The monster prefab
		// and the sword then take those same objects by reference.
		Screen.width = 1280; Screen.height = 720;
		GameObject hit = Particle("Hit Particle"), explode = Particle("Explode Particle");
		// The keys registered here are "Adventure/" plus Monster, Bullet and Melee. These are the
		// same three names that the spawner pool's receipt lists further down.
		Host.RegisterPrefab("Adventure/Monster", AdventureMonster(hit, explode));
		Host.RegisterPrefab("Adventure/Bullet", AdventureBullet("Monster Bullet"));
		Host.RegisterPrefab("Adventure/Melee", AdventureBullet("Monster Melee"));

		// The layer collision matrix: ground 0, player 8, player weapons 9, monsters 10, monster weapons 11,
		// monster bodies 12 and heads 13 touch only as the game needs.
		int[] layers = { 0, 8, 9, 10, 11, 12, 13 };
		(int, int)[] touching = { (0, 8), (0, 10), (8, 11), (9, 12), (8, 13) };
		// Every ordered pair is set, including a layer with itself, and a pair is ignored unless
		// it or its reverse is listed. For a = 11, b = 8, (11, 8) is absent but (8, 11) is
		// present, so monster weapons and bullets meet the player. For a = b = 8 neither form is
		// listed, so players pass through each other.
		foreach (int a in layers)
			foreach (int b in layers)
				Physics.IgnoreLayerCollision(a, b, !touching.Contains((a, b)) && !touching.Contains((b, a)));

		GameplayDirector director = Add<GameplayDirector>(Go("GameplayDirector"));
		// The box is 1 high and centred at y = -0.5, so its top face is at y = 0, below the
		// player's start at y = 1.
		BoxCollider ground = Add<BoxCollider>(Go("Ground", null, new Vector3(0, -0.5f, 0)));
		ground.size = new Vector3(10, 1, 400);

		GameObject player = Go("Player", null, new Vector3(0, 1, 0));
		player.tag = "Player";
		// Layer 8 is the player layer, which the matrix lets meet the ground, monster weapons and
		// monster heads.
		player.layer = 8;
		MovementController movement = Add<MovementController>(player);
		movement.myCharacterController = Add<CharacterController>(player);
		ModelController model = Model(player, "Knight Model");
		SwordAction sword = Add<SwordAction>(player);
		sword.modelController = model;
		sword._movementController = movement;
		// The blade sits one unit ahead of the player on layer 9, so its trigger meets only
		// monster bodies on layer 12.
		GameObject blade = Go("Sword", player, new Vector3(0, 0, 1));
		blade.layer = 9;
		BoxCollider bladeCollider = Add<BoxCollider>(blade);
		bladeCollider.isTrigger = true;
		bladeCollider.size = new Vector3(1, 2, 1.5f);
		Add<SwordCollision>(blade).hitParticle = hit;
		// SwordAction gets the blade's own collider as a one-element array.
		sword.swordColliders = new Collider[] { bladeCollider };
		PlayerHealth health = Add<PlayerHealth>(player);
		health.movementController = movement;
		health.modelController = model;
		health.hitParticle = hit;
		// Model builds the knight model as a child of the player, and health gets both its
		// ModelController and that child GameObject.
		health.model = model.gameObject;

		Transform mainCamera = Add<Camera>(Go("Main Camera", null, new Vector3(0, 3.5f, -8))).transform;
		Transform isoCamera = Add<Camera>(Go("Iso Camera", null, new Vector3(-10, 3.5f, 0))).transform;
		SideScrollCamera follow = Add<SideScrollCamera>(Go("SideScrollCamera"));
		follow._camera = mainCamera;
		follow._isoCamera = isoCamera;
		// The CCTV object holds a child camera transform and two locators, wide at (0, 10, -20)
		// and near at (0, 4, -10), in that index order.
		ACH_CCTV cctv = Add<ACH_CCTV>(Go("CCTV"));
		cctv.tran = T(cctv.gameObject, "CCTV Camera");
		cctv.locators = new[] { T(cctv.gameObject, "CCTV Wide", new Vector3(0, 10, -20)), T(cctv.gameObject, "CCTV Near", new Vector3(0, 4, -10)) };

		MonsterSpawner spawner = Add<MonsterSpawner>(Go("MonsterSpawner"));
		// Receipt with count 0 yields empty arrays, which the next lines replace with three
		// entries. Each index pairs a path with its preload and max: Monster preloads 4 and caps
		// at 10, while Bullet and Melee each preload 4 and cap at 20.
		spawner.pool = Pool(spawner.gameObject, "Monster Pool", new[] { Receipt("Adventure", 0, 0, 0) });
		GeneralPoolReceipt receipt = spawner.pool.receiptObjs[0];
		receipt.prefabPaths = new[] { "Monster", "Bullet", "Melee" };
		receipt.preloadAmountArray = new[] { 4, 4, 4 };
		receipt.maxAmountArray = new[] { 10, 20, 20 };

		PetController pet = Add<PetController>(Go("Pet", null, new Vector3(0, 3, -2)));
		pet.scanArea = T(pet.gameObject, "Scan Area");
		pet.statusLabels = new[] { Add<TextMesh>(Go("Pet Status", pet.gameObject)), Add<TextMesh>(Go("Pet Target", pet.gameObject)) };
		pet.modelController = MonsterModel(Go("Pet Model", pet.gameObject));
		pet.hitCollider = Add<BoxCollider>(pet.gameObject);
		pet.hitCollider.isTrigger = true;
		// The pet goes on the player-weapon layer 9, so its trigger meets monster bodies just as
		// the sword does.
		pet.gameObject.layer = 9;
		// The tripod is a child of the player, 2 up and 1.5 behind, so it moves with the player.
		// The hub exposes it under "TripodPet".
		Transform tripod = T(player, "Pet Tripod", new Vector3(0, 2, -1.5f));

		MonoPointerHub hub = Add<MonoPointerHub>(Go("MonoPointerHub"));
		// keyNames and trans are parallel arrays: the key at index i names the transform at index
		// i, so both must keep the same length and order.
		hub.keyNames = new[] { "PlayerTran", "MainCamera", "TripodPet", "MonsterSpawner" };
		hub.trans = new[] { player.transform, mainCamera, tripod, spawner.transform };

		ComboController combo = Add<ComboController>(Go("ComboController"));
		combo.comboLabel = Add<TextMesh>(Go("Combo Label", combo.gameObject));
		combo.berserkParticle = Go("Berserk Aura", player);
		// The aura is a child of the player and starts inactive.
		combo.berserkParticle.SetActive(false);
		combo.startBerserkParticle = Particle("Berserk Start");

		LeftVirtualJoystick joystick = Add<LeftVirtualJoystick>(Go("Joystick"));
		joystick.touchTexture = Art("Joystick Knob");
		joystick.baseTexture = Art("Joystick Base");
		Add<LeftJoystickMovementPair>(joystick.gameObject).joystick = joystick;
		KeyboardInputDebug keyboard = Add<KeyboardInputDebug>(Go("KeyboardInputDebug"));

		GP_DeveloperConsole console = Add<GP_DeveloperConsole>(Go("DeveloperConsole"));
		console.whiteTexture = Art("White");
		console.petButton = Add<SimpleButton>(Go("Pet Button", console.gameObject, new Vector3(0, 50, 0)));
		Add<BoxCollider>(console.petButton.gameObject).isTrigger = true;
		// devObjects gathers the pet button and the pet's scan area.
		console.devObjects = new[] { console.petButton.gameObject, pet.scanArea.gameObject };
		console.versionLabel = Add<TextMesh>(Go("Version Label", console.gameObject));

		LoadingUI loading = Add<LoadingUI>(Go("LoadingUI"));
		loading.obj = Go("Loading Panel", loading.gameObject);
		loading.labelFx = Add<Jalratra_TextFXLabel>(Go("Loading FX Label", loading.obj));
		// The FX label object also carries a TextMesh of its own.
		Add<TextMesh>(loading.labelFx.gameObject);
		DummyGameplayWait wait = Add<DummyGameplayWait>(Go("DummyGameplayWait"));
		wait.loadingLabel = Add<TextMesh>(Go("Loading Label", loading.obj));

		// These four are checked at compile time to be AdventureModeUpdate components. Every
		// reference they need is assigned above, before the director receives them.
		director.adventureComponents = new AdventureModeUpdate[] { wait, keyboard, spawner, pet };
		// Only the knight model's animator is listed; monster animators sit on the monster prefab
		// built by MonsterModel.
		director.animators = new[] { model.modelAnimator };
		director.loadingUI = loading;
		director.devConsole = console;
	}

	static GameObject Particle(string name)
	{
		// The particle is registered under "Particles/" plus its name and also returned, so
		// callers can hand the same object straight to fields.
		GameObject go = Add<ParticleSystem>(Go(name)).gameObject;
		Host.RegisterPrefab("Particles/" + name, go);
		return go;
	}

	static MonsterModelController MonsterModel(GameObject go)
	{
		MonsterModelController model = Add<MonsterModelController>(go);
		model._tran = go.transform;
		model._animator = Add<Animator>(go);
		// The attack clip is named "Atk00" and has a length of 0.8 seconds.
		model.Attackclip = new AnimationClip { name = "Atk00", length = 0.8f };
		return model;
	}

	static GameObject AdventureMonster(GameObject hit, GameObject explode)
	{
		GameObject go = Go("Monster");
		// The monster root is on layer 10 so it meets the ground. Its sword (11), body (12) and
		// head (13) are children whose layers decide what each trigger meets.
		go.layer = 10;
		MonsterModelController model = MonsterModel(go);
		MonsterMovementController movement = Add<MonsterMovementController>(go);
		movement.myCharacterController = Add<CharacterController>(go);
		movement.modelController = model;
		MonsterStateMachine brain = Add<MonsterStateMachine>(go);
		brain.movementController = movement;
		brain.modelController = model;
		GameObject weapon = Go("Monster Sword", go);
		weapon.layer = 11;
		Add<MonsterSword>(weapon);
		brain.swordCollider = Add<BoxCollider>(weapon);
		brain.swordCollider.isTrigger = true;
		GameObject body = Go("Monster Hit", go);
		body.layer = 12;
		Add<BoxCollider>(body).isTrigger = true;
		// Hits land on the body child, since layer 12 meets player weapons. It gets the root, the
		// state machine and both particles.
		MonsterHitCollider hitCollider = Add<MonsterHitCollider>(body);
		hitCollider.monsterObject = go;
		hitCollider.stateMachine = brain;
		hitCollider.hitParticle = hit;
		hitCollider.explodeParticle = explode;
		// The head trigger sits 1.2 up, is flat at 0.3 high, and is on layer 13, which meets only
		// the player.
		GameObject head = Go("Monster Head", go, new Vector3(0, 1.2f, 0));
		head.layer = 13;
		BoxCollider headCollider = Add<BoxCollider>(head);
		headCollider.isTrigger = true;
		headCollider.size = new Vector3(1, 0.3f, 1);
		Add<MonsterHeadCollider>(head).movementController = movement;
		return go;
	}

	static GameObject AdventureBullet(string name)
	{
		GameObject go = Go(name);
		// Bullets and melee share layer 11 with the monster sword, so the matrix lets them meet
		// only the player.
		go.layer = 11;
		Add<MonsterBullet>(go);
		Add<BoxCollider>(go).isTrigger = true;
		Add<MeshRenderer>(go);
		return go;
	}
}
