// The archery prototype's scene: the bow with its mode buttons and labels, the field with its ground
// sensor, monster spawner, camera shaker and totem generator, the missile, totem and spell prefabs, and
// the spell tiles (ALC_TestDirector) with their rail, drag manager and info bar.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// These layer indices are shared by the collision matrix below and by Spell, Tiles and
	/// ArcheryMonster, so changing one affects all of them.
	/// </summary>
	public const int GroundLayer = 8, MonsterLayer = 9, TileLayer = 10, SpellLayer = 11;
	/// <summary>The names of the totems and spells, one per magic ID.</summary>
	public static readonly string[] SpellNames = {
		"Fire Totem", "Ice Totem", "Lightning", "Fire Storm", "Frost Fire", "Storm Fire", "Fire Frost", "Ice Wall",
		"Storm Frost", "Fire Storm Bolt", "Frost Bolt", "Thunder Storm", "Inferno", "Absolute Zero", "Judgement" };

	static void Archery()
	{
		Screen.width = 1280; Screen.height = 720;
		// The layer collision matrix: arrows and missiles (0) meet the ground (8) and monsters (9), monsters
		// meet spells and totems (11), and buttons (5) and tiles (10) are UI.
		int[] layers = { 0, UILayerIndex, GroundLayer, MonsterLayer, TileLayer, SpellLayer };
		(int, int)[] touching = { (0, GroundLayer), (0, MonsterLayer), (MonsterLayer, SpellLayer) };
		// This is the same pairwise loop as in the adventure scene. With only three touching
		// pairs, buttons and tiles meet nothing, and monsters meet spells but not each other.
		// Layers outside this list keep whatever setting they had.
		foreach (int a in layers)
			foreach (int b in layers)
				Physics.IgnoreLayerCollision(a, b, !touching.Contains((a, b)) && !touching.Contains((b, a)));
		// Each Particle call also registers its object under "Particles/" plus the name.
		GameObject explosion = Particle("Explosion"), wink = Particle("Wink"), smoke = Particle("Smoke");
		AudioClip fire = new AudioClip { name = "Fire" }, boom = new AudioClip { name = "Explosion" };
		// The arrow is a 0.5 trigger cube. It serves as the bow's bullet and as the shot the multi
		// and linear missiles carry.
		GameObject arrow = Piece("Arrow", 0.5f);
		Host.RegisterPrefab("Archery/Arrow", arrow);

		// These two module prefabs are registered under bare names, without the "Archery/" prefix
		// used elsewhere in this file.
		Host.Build(() =>
		{
			GameObject projectile = new GameObject("Projectile Module");
			projectile.AddComponent<ACH_Projectile>().fireSpeed = 20;
			Host.RegisterPrefab("Projectile Module", projectile);
			GameObject drag = new GameObject("DragInput Module");
			drag.AddComponent<ACH_DragInput>();
			Host.RegisterPrefab("DragInput Module", drag);
		});

		ShakerWave shaker = Add<ShakerWave>(Go("Camera Shaker"));
		ACH_CCTV cctv = Add<ACH_CCTV>(Go("CCTV"));
		cctv.tran = T(cctv.gameObject, "CCTV Rig");
		Camera camera = Add<Camera>(Go("Main Camera", cctv.tran.gameObject));
		cctv.locators = new[] { T(cctv.gameObject, "CCTV Start", new Vector3(0, 20, -10)), T(cctv.gameObject, "CCTV Field", new Vector3(0, 15, 0)) };
		// Both locators get the same 60 degree downward tilt about x, so only their positions
		// differ: the start view is 20 up and 10 back, and the field view is 15 up over the rig's
		// origin.
		cctv.locators[0].localRotation = cctv.locators[1].localRotation = Quaternion.Euler(60, 0, 0);
		shaker.targetTrans = new[] { camera.transform };
		// Targets and amplitudes each hold one entry: the main camera under the rig, with
		// amplitude 0.5.
		shaker.unityAmplitude = new[] { 0.5f };

		GameObject ground = Go("Ground Sensor", null, new Vector3(0, -0.5f, 30));
		ground.layer = GroundLayer;
		BoxCollider groundBox = Add<BoxCollider>(ground);
		groundBox.isTrigger = true;
		// Centred at z = 30 with depth 80, the sensor spans z from -10 to 70 and x from -30 to 30,
		// with its top face at y = 0. The bow's dummy locator at z = 35 lies inside it.
		groundBox.size = new Vector3(60, 1, 80);
		ACH_GroundSensor sensor = Add<ACH_GroundSensor>(ground);
		sensor.explosivePrefab = explosion;
		sensor.explosionClip = boom;

		ACH_MonsterSpawner spawner = Add<ACH_MonsterSpawner>(Go("Monster Spawner"));
		spawner.cameraShaker = shaker;
		// Each monster name becomes a registered "Archery/<name>" piece on layer 9, and the
		// spawner's array keeps the Goblin, Orc order.
		spawner.dnaPrefabArray = new[] { "Goblin", "Orc" }.Select(n => ArcheryMonster(n, explosion, boom)).ToArray();

		ACH_TotemGenerator totems = Add<ACH_TotemGenerator>(Go("Totem Generator"));
		// Select passes each name with its index, so totemDNAs[i] is the spell built for magic ID
		// i and matches SpellNames[i].
		totems.totemDNAs = SpellNames.Select((n, i) => Spell(n, i, smoke)).ToArray();

		ACH_SimpleBow bow = Add<ACH_SimpleBow>(Go("Bow"));
		bow.fireClip = fire;
		bow.explosionClip = boom;
		bow.fireSpeed = 20;
		bow.spawnLocator = T(bow.gameObject, "Spawn Locator", new Vector3(0, 2, 0));
		bow.dummyLocator = T(bow.gameObject, "Dummy Locator", new Vector3(0, 0, 35));
		bow.targetLocator = T(bow.dummyLocator.gameObject, "Target Locator");
		bow.bulletDNA = arrow;
		bow.multiMissileDNA = Missile<ACH_MultiMissile>("Multi Missile", arrow, wink, fire);
		bow.linearMissileDNA = Missile<ACH_LinearMissile>("Linear Missile", arrow, wink, fire);
		// The fire totem missile and the magic bullet both carry id 0 and the ice totem missile
		// carries id 1, the same ids Spell uses for the two totems.
		bow.fireTotemMissileDNA = TotemMissile("Fire Totem Missile", 0);
		bow.iceTotemMissileDNA = TotemMissile("Ice Totem Missile", 1);
		bow.magicBulletDNA = TotemMissile("Magic Bullet", 0);
		// Index 2 is Lightning, which Spell builds as an ALC_ThunderBolt piece.
		bow.thunderboltDNA = totems.totemDNAs[2];

		GameObject ui = Go("Archery UI");
		// modes holds the FireMode member names. buttons and modeLabels therefore get one entry
		// per mode in the same order, and label i is a child of button i.
		string[] modes = System.Enum.GetNames(typeof(ACH_SimpleBow.FireMode));
		bow.buttons = modes.Select(m => Button(ui, m + " Button")).ToArray();
		bow.modeLabels = modes.Select((m, i) => Label(bow.buttons[i].gameObject, m + " Label")).ToArray();
		bow.fireButton = Button(ui, "Fire Button");
		bow.reloadLabel = Label(ui, "Reload Label", "reload");
		bow.scoreLabel = Label(ui, "Score Label");
		bow.healthLabel = Label(ui, "Health Label", "Health : 100");
		// Tiles looks up "Main Camera" by name, so it has to run after that camera exists under
		// the CCTV rig.
		Tiles(bow);
	}

	static void Tiles(ACH_SimpleBow bow)
	{
		GameObject root = Go("Tile UI Root");
		// At 2/768 world units per root unit, 768 root units span 2 world units, the full height
		// seen by a camera with orthographic size 1. A 50-unit tile then measures about 0.13 world
		// units.
		root.transform.localScale = Vector3.one * (2f / 768f);
		Camera eventCamera = Add<Camera>(Go("Tile Camera", null, new Vector3(0, 0, -10)));
		eventCamera.orthographic = true;
		eventCamera.orthographicSize = 1f;

		ALC_TestDirector director = Add<ALC_TestDirector>(Go("Tile Director", root));
		director.archerController = bow;
		director.eventCamera = eventCamera;
		director.nodeParentTran = T(root, "Rail");
		director.juicyManager = Add<Jalratra_JuicyMotionManager>(Go("Tile Motion", root));
		director.highlightTran = T(root, "Highlight");
		director.mergeSFX = new AudioClip { name = "Merge" };
		director.skillSprites = new[] { "Fire", "Blizzard", "Lightning" }.Select(SpriteArt).ToArray();
		// The tile object is stored as the director's nodeDNA. Its 50 by 50 box is in root units
		// and it sits on the tile layer.
		GameObject tile = director.nodeDNA = Go("Tile", root);
		tile.layer = TileLayer;
		Add<BoxCollider>(tile).size = new Vector3(50, 50, 10);
		Add<SimpleButton>(tile);
		UILabel letters = Label(tile, "Tile Letters");
		UIWidget background = Add<UIWidget>(Go("Tile Background", letters.gameObject));
		Add<UI2DSprite>(Go("Tile Image", background.gameObject));

		Add<ALC_DragManager>(Go("Drag Manager", root));
		Add<ALC_RailManager>(Go("Rail Manager", root));
		ALC_InfoBarController info = Add<ALC_InfoBarController>(Go("Info Bar", root));
		info.tran = T(info.gameObject, "Info Bar Panel");
		info.label = Label(info.tran.gameObject, "Spell Name");
		// The shown and hidden locators sit 300 and 500 root units up. Half the tile view is 384
		// root units, so the hidden one lies past the top edge when the root is on the camera's
		// axis.
		info.locators = new[] { T(info.gameObject, "Info Shown", new Vector3(0, 300, 0)), T(info.gameObject, "Info Hidden", new Vector3(0, 500, 0)) };

		ACH_ScreenToField field = director.screenToFieldManager = Add<ACH_ScreenToField>(Go("Screen To Field"));
		// The screen-to-field mapper uses the field's main camera, not the tile camera made above.
		field.detectCamera = Host.Find("Main Camera").GetComponent<Camera>();
		field.markerTran = T(field.gameObject, "Screen Marker");
		field.groundMarker = T(field.gameObject, "Ground Marker");
	}

	/// <summary>A flying or spell piece: a trigger that the sensors meet.</summary>
	static GameObject Piece(string name, float size)
	{
		GameObject go = Go(name);
		Add<BoxCollider>(go).isTrigger = true;
		// The collider becomes a cube with the given edge: 0.5 for arrows and totem missiles, 1.5
		// for monsters, 2 for totems and flames, and 3 for thunderbolts.
		go.GetComponent<BoxCollider>().size = Vector3.one * size;
		Add<MeshRenderer>(go);
		return go;
	}

	static GameObject Missile<TMissile>(string name, GameObject arrow, GameObject wink, AudioClip fire) where TMissile : MonoBehaviour
	{
		GameObject go = Go(name);
		TMissile missile = Add<TMissile>(go);
		Transform locator = T(go, name + " Locator");
		// Only ACH_MultiMissile and ACH_LinearMissile get the arrow, locator, wink and clip wired;
		// the locator child is made for any TMissile.
		if (missile is ACH_MultiMissile multi) { multi.bulletDNA = arrow; multi.spawnLocator = locator; multi.winkParticle = wink; multi.fireClip = fire; }
		if (missile is ACH_LinearMissile linear) { linear.bulletDNA = arrow; linear.spawnLocator = locator; linear.winkParticle = wink; linear.fireClip = fire; }
		Host.RegisterPrefab("Archery/" + name, go);
		return go;
	}

	static GameObject TotemMissile(string name, int id)
	{
		GameObject go = Piece(name, 0.5f);
		Add<ACH_TotemMissile>(go).id = id;
		Host.RegisterPrefab("Archery/" + name, go);
		return go;
	}

	/// <summary>Totems (fire, ice) stand tagged "Totem"; the spells burn what they touch and expire.</summary>
	static GameObject Spell(string name, int id, GameObject smoke)
	{
		GameObject go;
		int layer = SpellLayer;
		// The id picks the build. 0 and 1 are totems, and 2, 5, 8, 11 and 14 (id % 3 == 2) are
		// thunderbolt pieces. The rest spawn a flame prefab: AOE moves for 3, 6, 9 and 12, and
		// vertical moves for 4, 7, 10 and 13.
		if (id < 2)
		{
			go = Piece(name, 2f);
			go.tag = "Totem";
			// The core child gets FIRE for id 0 and ICE for id 1.
			Add<ACH_TotemParent>(Go(name + " Core", go))._type = id == 0 ? ACH_TotemParent.TotemType.FIRE : ACH_TotemParent.TotemType.ICE;
			ALC_Expire expire = Add<ALC_Expire>(go);
			expire.particleDNA = smoke;
			expire.locator = go.transform;
			expire.duration = 8f;
		}
		else if (id % 3 == 2)
		{
			go = Piece(name, 3f);
			Add<ALC_ThunderBolt>(go);
			Add<ALC_DeployParticle>(go).particleDNA = smoke;
			go.GetComponent<ALC_DeployParticle>().targetTran = go.transform;
		}
		else
		{
			// The mover object has no collider of its own; its registered flame piece carries the
			// trigger and the spell layer.
			go = Go(name);
			GameObject flame = Piece(name + " Flame", 2f);
			Host.RegisterPrefab("Archery/" + name + " Flame", flame);
			flame.layer = layer;
			if (id % 3 == 0) Add<ALC_AOEMove>(go).objDna = flame;
			else Add<ALC_VerticalMove>(go).objDna = flame;
		}
		// Every branch ends on the spell layer, which the matrix lets meet monsters.
		go.layer = layer;
		Host.RegisterPrefab("Archery/" + name, go);
		return go;
	}

	static GameObject ArcheryMonster(string name, GameObject explosion, AudioClip boom)
	{
		GameObject go = Piece(name, 1.5f);
		go.layer = MonsterLayer;
		ACH_MonsterSensor monster = Add<ACH_MonsterSensor>(go);
		monster.mRenderer = go.GetComponent<MeshRenderer>();
		monster.mAnimator = Add<Animator>(go);
		// The first material is the monster's own skin. The second is a new material named
		// "Frost", made separately for each monster.
		monster.mats = new[] { new Material { name = name + " Skin" }, new Material { name = "Frost" } };
		monster.explosivePrefab = explosion;
		monster.explosionClip = boom;
		Host.RegisterPrefab("Archery/" + name, go);
		return go;
	}
}
