// The main game's scene: MasterDirector and its chapters (preload, lobby, gameplay, result), the panels,
// the gameplay view with its ground, shadows, sky and pools, and the prefabs Resources serves.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Themes sets the count of per-theme receipts, boss icons, ground textures and prefab keys,
	/// and PossibilityManager gets one more order than this.
	/// </summary>
	public const int Themes = 8;
	/// <summary>
	/// This must stay equal to the environment receipt count and the environment prefab array
	/// length, both of which are built from this constant.
	/// </summary>
	const int EnvironmentTypes = 25;
	/// <summary>
	/// PlayButton puts the gameplay touch buttons on this layer.
	/// </summary>
	const int UILayer = 25;

	static void Knight()
	{
		RegisterModules();
		// KnightPrefabs runs before anything else so that every particle and ground texture path
		// is registered before the Resources.Load calls below name them.
		KnightPrefabs();
		Screen.width = 1280; Screen.height = 720;

		MasterDirector master = Add<MasterDirector>(Go("MasterDirector"));
		FadingPanel fading = Add<FadingPanel>(Go("FadingPanel"));
		fading.imageObj = Go("Fade Image", fading.gameObject);
		fading.imageView = Add<UIWidget>(fading.imageObj);

		RadioController radio = Add<RadioController>(Go("RadioController"));
		radio.speakerGroup = Go("Speakers", radio.gameObject);
		radio.speakers = new[] { Add<AudioSource>(Go("Speaker A", radio.speakerGroup)), Add<AudioSource>(Go("Speaker B", radio.speakerGroup)) };
		// Only enum members with non-negative values get a clip, named "BGM " or "SFX " plus the
		// member name.
		radio.bgmClips = Enum.GetValues<RadioController.Song>().Where(n => n >= 0).Select(n => new AudioClip { name = "BGM " + n }).ToArray();
		radio.sfxClips = Enum.GetValues<RadioController.SFX>().Where(n => n >= 0).Select(n => new AudioClip { name = "SFX " + n }).ToArray();

		GameObject uiRootObj = Go("UI Root");
		UIRoot uiRoot = Add<UIRoot>(uiRootObj);
		Camera uiCamera = Add<Camera>(Go("UI Camera", uiRootObj));
		uiCamera.orthographic = true;
		// Orthographic size 1 makes the UI camera two world units tall; the touch buttons' world
		// positions are given in that unit.
		uiCamera.orthographicSize = 1f;

		LoadingPanel loading = Add<LoadingPanel>(Go("LoadingPanel", uiRootObj));
		loading.uiRoot = uiRoot;
		loading.imageObj = Go("Loading Image", loading.gameObject);
		loading.imageView = Add<UITexture>(loading.imageObj);
		loading.imageView.mainTexture = Art("Loading Ad", 1024, 512);
		loading.button = Button(loading.imageObj, "Ad Button");

		LevelDataPlayerIO levelData = Add<LevelDataPlayerIO>(Go("LevelDataPlayerIO"));
		levelData.labelVersion = Label(uiRootObj, "Version Label");

		NetworkPanel network = Add<NetworkPanel>(Go("NetworkPanel", uiRootObj));
		network.obj = Go("Network Notice", network.gameObject);
		network.label = Label(network.obj, "Network Label");

		AnnouncerPanelController announcer = Add<AnnouncerPanelController>(Go("AnnouncerPanel", uiRootObj));
		GameObject announceGroup = Go("Announce Group", announcer.gameObject);
		announcer.label = Label(announceGroup, "Announce Label");
		announcer.trans = new[] { announceGroup.transform, announcer.label.transform };
		announcer.locators = new[] { T(announcer.gameObject, "Label Shown"), T(announcer.gameObject, "Label Hidden", new Vector3(0, -400, 0)) };
		announcer.avatarWidget = Add<UI2DSprite>(Go("Announce Avatar", announceGroup));

		StageSaperatorPanel separator = Add<StageSaperatorPanel>(Go("StageSaperatorPanel", uiRootObj));
		separator.motionManager = Add<Jalratra_JuicyMotionManager>(Go("Separator Motion", separator.gameObject));
		GameObject separatorGroup = Go("Separator Group", separator.gameObject);
		separator.objs = new[] { separatorGroup };
		// trans[2] is the header label's own transform, and the labels array reads it back as its
		// UILabel.
		separator.trans = new[] { T(separatorGroup, "Right Triangle"), T(separatorGroup, "Monster"), Label(separatorGroup, "Separator Header", "Next Town").transform };
		separator.widgets = new[] { Add<UIWidget>(Go("Separator Fade", separatorGroup)), Add<UIWidget>(Go("Separator Loading", separatorGroup)) };
		separator.labels = new[] { separator.trans[2].GetComponent<UILabel>() };

		ExitGamePanel exit = Add<ExitGamePanel>(Go("ExitGamePanel", uiRootObj));
		exit.obj = Go("Exit Panel", exit.gameObject);
		Label(exit.obj, "Exit Label", "Quit the game?");
		// buttons[0] is yes and buttons[1] is no.
		exit.buttons = new[] { Button(exit.obj, "Exit Yes"), Button(exit.obj, "Exit No") };

		Add<NetworkController>(Go("NetworkController"));
		Test_Paticle particles = TestParticles();
		PossibilityManager possibility = Add<PossibilityManager>(Go("PossibilityManager"));
		// There are eight rows, one per theme, each summing to 100 over seven entries; the fifth
		// entry is 0 in every row.
		float[][] chances = {
			new float[] { 60, 12, 6, 10, 0, 6, 6 }, new float[] { 55, 14, 7, 10, 0, 7, 7 },
			new float[] { 50, 15, 8, 11, 0, 8, 8 }, new float[] { 48, 16, 8, 12, 0, 8, 8 },
			new float[] { 45, 17, 9, 12, 0, 8, 9 }, new float[] { 42, 18, 9, 13, 0, 9, 9 },
			new float[] { 40, 19, 10, 13, 0, 9, 9 }, new float[] { 38, 20, 10, 14, 0, 9, 9 } };
		// Themes + 1 gives nine orders. Math.Min clamps the row index, so order 8 reuses row 7 and
		// both orders hold the same float array instance.
		possibility.orderArray = Enumerable.Range(0, Themes + 1).Select(i =>
		{
			LevelPossibilityOrder order = Add<LevelPossibilityOrder>(Go("Order " + i, possibility.gameObject));
			order.chanceArray = chances[Math.Min(i, Themes - 1)];
			return (PossibilityOrder)order;
		}).ToArray();

		// Gameplay world
		GameObject world = Go("Gameplay World");
		KnightGameplayView view = Add<KnightGameplayView>(Go("KnightGameplayView", world));
		// The rig starts at (0, 6, -10), the same spot as the "Camera Play" locator, and the game
		// camera is its child.
		Transform cameraRig = T(world, "Camera Rig", new Vector3(0, 6, -10));
		Camera gameCamera = Add<Camera>(Go("Game Camera", cameraRig.gameObject));
		view.gameCamera = gameCamera;
		view.playerTran = T(world, "Player");
		view.avatarTran = T(view.playerTran.gameObject, "Avatar");
		view.tripodTran = T(world, "Tripod");
		view.modelController = Model(view.avatarTran.gameObject, "Knight Model");
		view.cameraMountController = Add<CameraMountController>(Go("Camera Mount", world));
		view.cameraMountController.tran = cameraRig;
		// The mount locators are in index order: play, boss, pre-intro.
		view.cameraMountController.locators = new[] {
			T(world, "Camera Play", new Vector3(0, 6, -10)), T(world, "Camera Boss", new Vector3(3, 4, -8)), T(world, "Camera PreIntro", new Vector3(0, 3, -6)) };

		// Stuff pools take 8 paths per theme (00 to 07), each with preload 4 and cap 24. The 8
		// must equal the length of the stuff array in KnightPrefabs.
		PoolSwitcher stuff = Switcher(world, "Stuff Pools", "Stuff", 8, 4, 24);
		// Environment pools take EnvironmentTypes (25) paths per theme, with preload 1 and cap 3.
		PoolSwitcher environment = Switcher(world, "Environment Pools", "Environment", EnvironmentTypes, 1, 3);
		view.poolStuffSwticher = stuff;
		// The entity receipt lists 7 paths (preload 3, cap 12), matching the seven entity names in
		// KnightPrefabs. The MiniBoss receipt lists one path per theme, with preload and cap of 1.
		view.poolEntity = Pool(world, "Entity Pool", new[] { Receipt("Entity", 7, 3, 12) });
		view.poolMiniBoss = Pool(world, "MiniBoss Pool", new[] { Receipt("MiniBoss", Themes, 1, 1) });

		view.enviSceneDirector = Add<EnviSceneDirector>(Go("EnviSceneDirector", world));
		EnvironmentGeneratorWithSwitcher generator = Add<EnvironmentGeneratorWithSwitcher>(Go("Environment Generator", world));
		generator.billboardTargetTran = gameCamera.transform;
		generator.poolSwitcher = environment;
		generator.gameplayView = view;
		// The generator holds the view, and the scene director holds the generator, so both sides
		// are wired here.
		view.enviSceneDirector.environmentGenerator = generator;

		view.cwGroundGenerator = Add<CW_GroundGenerator>(Go("Ground", world));
		CW_PackTextures groundPack = Add<CW_PackTextures_Ground>(Go("Ground Atlas", world));
		groundPack.isLoadTexturesFromResources = true;
		// The atlas loads the theme 00 centre and side textures that KnightPrefabs registered.
		groundPack.textures = new[] { (Texture2D)Resources.Load("GroundTexture/Ground_Cen_00"), (Texture2D)Resources.Load("GroundTexture/Ground_Side_00") };
		// MeshParts writes the new factory and pool straight into the generator's fields through
		// out. The factory, pool, filter and renderer all end up on the Ground object.
		MeshParts(view.cwGroundGenerator.gameObject, groundPack, out view.cwGroundGenerator.meshFactory, out view.cwGroundGenerator.meshPool);
		view.cwGroundGenerator.packTextures = groundPack;

		view.shadowGenerator = Add<CW_SmartShadowGenerator>(Go("Shadows", world));
		CW_PackTextures shadowPack = Add<CW_PackTextures>(Go("Shadow Atlas", world));
		// The shadow atlas gets one 32 by 32 texture and is not flagged to load from Resources.
		shadowPack.textures = new[] { Art("Shadow", 32, 32) };
		MeshParts(view.shadowGenerator.gameObject, shadowPack, out view.shadowGenerator.meshFactory, out view.shadowGenerator.meshPool);
		view.shadowGenerator.packTextures = shadowPack;

		view.dayNightController = Add<CW_DayNight>(Go("DayNight", world));
		view.dayNightController.sunLight = Add<Light>(Go("Sun", world));
		view.dayNightController.sky = Add<SpriteRenderer>(Go("Sky", world));
		// Sky sprites and mountain textures pair day at index 0 with night at index 1.
		view.dayNightController.skySprites = new[] { SpriteArt("Sky Day"), SpriteArt("Sky Night") };
		view.dayNightController.mountainTexs = new Texture[] { Art("Mountain Day"), Art("Mountain Night") };
		view.dayNightController.mountainMat = new Material { name = "Mountain" };

		view.bgSkyDirector = Add<BGSkyDirector>(Go("BGSky", world));
		view.bgSkyDirector.avatarTran = view.avatarTran;
		// The near mountain comes first and the far one second.
		view.bgSkyDirector.mountainRotates = new[] { Rotator(world, "Mountain Near"), Rotator(world, "Mountain Far") };
		view.bgSkyDirector.normalBG = Go("Normal BG", world);
		view.bgSkyDirector.warpBG = Go("Warp BG", world);
		view.bgSkyDirector.warpTextureOffseter = Add<WG_TextureOffseter>(view.bgSkyDirector.warpBG);
		// The warp background carries both the offsetter and the renderer given to it.
		view.bgSkyDirector.warpTextureOffseter._renderer = Add<MeshRenderer>(view.bgSkyDirector.warpBG);

		view.natureController = Add<Nature_ThemeControl>(Go("Weather", world));
		Nature nature = view.natureController.nature = Add<Nature>(Go("Nature", world));
		nature.rain = Go("Rain", nature.gameObject);
		nature.snow = Go("Snow", nature.gameObject);
		nature.leaf = Go("Leaf", nature.gameObject);
		nature.privotNature = T(world, "Nature Pivot");

		ShakerWave shaker = Add<ShakerWave>(Go("Camera Shaker", world));
		shaker.targetTrans = new[] { gameCamera.transform };
		shaker.unityAmplitude = new[] { 0.3f };

		// Gameplay HUD
		KnightGameplayDirector gameplay = Add<KnightGameplayDirector>(Go("KnightGameplayDirector"));
		// The gameplay HUD hangs under the UI root, beside the lobby and result groups that Lobby
		// and Result make later.
		GameObject hud = gameplay.uiGroup = Go("Gameplay UI", uiRootObj);
		gameplay.loadingPanel = loading;
		gameplay.fadingPanel = fading;
		gameplay.cameras = new[] { gameCamera };
		gameplay.countdownObj = Go("Countdown", hud);
		gameplay.countdownLabel = Label(gameplay.countdownObj, "Countdown Label");
		view.debugLabel = Label(hud, "Debug Label");
		view.scoreLabel = Label(hud, "Score Label", "0");
		// The hide offsets are relative: zero for the combo effect and 300 to the left for the
		// score stack.
		view.comboLabelEffect = LabelEffect(hud, "Combo", Vector3.zero);
		view.stackLabelEffect = LabelEffect(hud, "Score Stack", new Vector3(-300, 0, 0));
		view.townSignAnim = Add<TownSignAnim>(Go("Town Sign", hud));
		view.townSignAnim.tran = T(view.townSignAnim.gameObject, "Sign");
		view.townSignAnim.label = Label(view.townSignAnim.tran.gameObject, "Town Label");

		view.preIntroAnimator = Add<PreIntroAnimator>(Go("PreIntro", world));
		// The pre-intro animator reuses the town sign, camera mount and avatar model built above,
		// so those must exist first.
		view.preIntroAnimator.townSignAnim = view.townSignAnim;
		view.preIntroAnimator.cameraMountController = view.cameraMountController;
		view.preIntroAnimator.avatarModelTran = view.modelController.transform;
		view.preIntroAnimator.avatarModelController = view.modelController;

		view.hudController = Add<HUDController>(Go("HUD", hud));
		DroneNode scoreNode = Add<DroneNode>(Go("Score Node", view.hudController.gameObject));
		scoreNode.tran = view.scoreLabel.transform;
		// The score node holds a shown position of y 300 and a hidden position of y 500 for the
		// score label's transform.
		scoreNode.showPos = new Vector3(0, 300, 0);
		scoreNode.hidePos = new Vector3(0, 500, 0);
		view.hudController.nodeArray = new[] { scoreNode };
		view.hudController.groupLButton = T(hud, "Left Buttons");
		view.hudController.groupRButton = T(hud, "Right Buttons");

		// One InputSwitcher is shared by the view and the gameplay director, and later by the
		// control mode panel through ControlMode.
		InputSwitcher input = view.inputSwitcher = gameplay.inputSwitcher = Add<InputSwitcher>(Go("InputSwitcher", hud));
		input.raycastCamera = uiCamera;
		// Positions are world points in the UI camera's units. The two attack buttons sit low at x
		// ±1.33, one in each side group.
		input.attackButtons = new[] { PlayButton(view.hudController.groupLButton.gameObject, "Attack Button", new Vector3(-1.33f, -0.6f, 0)),
			PlayButton(view.hudController.groupRButton.gameObject, "Attack Button B", new Vector3(1.33f, -0.6f, 0)) };
		// There are four jump buttons, two per side group: at x ±1.33 above the attack buttons,
		// and at x ±0.9 beside them.
		input.jumpButtons = new[] { PlayButton(view.hudController.groupRButton.gameObject, "Jump Button", new Vector3(1.33f, -0.2f, 0)),
			PlayButton(view.hudController.groupLButton.gameObject, "Jump Button B", new Vector3(-1.33f, -0.2f, 0)),
			PlayButton(view.hudController.groupLButton.gameObject, "Jump Button C", new Vector3(-0.9f, -0.6f, 0)),
			PlayButton(view.hudController.groupRButton.gameObject, "Jump Button D", new Vector3(0.9f, -0.6f, 0)) };
		// PlayButton adds a SimpleButtonEffect and a BoxCollider to each button, so these lookups
		// line up one to one with the button arrays. The colliders are taken from the attack
		// buttons only.
		input.attackButtonsEffect = input.attackButtons.Select(b => b.GetComponent<SimpleButtonEffect>()).ToArray();
		input.jumpButtonsEffect = input.jumpButtons.Select(b => b.GetComponent<SimpleButtonEffect>()).ToArray();
		input.colliders = input.attackButtons.Select(b => (Collider)b.GetComponent<BoxCollider>()).ToArray();

		view.pausePanel = Add<PausePanel>(Go("PausePanel", hud));
		view.pausePanel.pauseMenuObj = Go("Pause Menu", view.pausePanel.gameObject);
		// The pause button sits on the panel itself, while resume and back-to-menu sit inside the
		// pause menu object.
		view.pausePanel.buttons = new[] { Button(view.pausePanel.gameObject, "Pause Button"), Button(view.pausePanel.pauseMenuObj, "Resume Button"), Button(view.pausePanel.pauseMenuObj, "Back To Menu Button") };

		view.bossGaugeBar = Add<G_BossGaugeBar>(Go("Boss Gauge", hud));
		view.bossGaugeBar.groupTran = T(view.bossGaugeBar.gameObject, "Boss Gauge Group");
		view.bossGaugeBar.leftBar = Add<UIWidget>(Go("Boss Gauge Left", view.bossGaugeBar.groupTran.gameObject));
		view.bossGaugeBar.rightBar = Add<UIWidget>(Go("Boss Gauge Right", view.bossGaugeBar.groupTran.gameObject));
		// Both halves of the boss gauge start 300 wide.
		view.bossGaugeBar.leftBar.width = view.bossGaugeBar.rightBar.width = 300;
		view.bossGaugeBar.iconTran = T(view.bossGaugeBar.groupTran.gameObject, "Boss Icon");
		view.bossGaugeBar.bossIcon = Add<UI2DSprite>(view.bossGaugeBar.iconTran.gameObject);
		// There is one boss icon sprite per theme.
		view.bossGaugeBar.sprites = Enumerable.Range(0, Themes).Select(i => SpriteArt("Boss Icon " + i)).ToArray();

		view.powerStartPanel = Add<PowerStartPanel>(Go("PowerStartPanel", hud));
		Transform powerGroup = T(view.powerStartPanel.gameObject, "Power Start Group");
		// trans holds the group first, then the hidden locator 800 to the left, then the shown
		// locator.
		view.powerStartPanel.trans = new[] { powerGroup, T(view.powerStartPanel.gameObject, "Power Start Hidden", new Vector3(-800, 0, 0)), T(view.powerStartPanel.gameObject, "Power Start Shown") };
		view.powerStartPanel.button = Button(powerGroup.gameObject, "Power Start Button");

		G_HealthGaugeBar energyBar = Add<G_HealthGaugeBar>(Go("Energy Gauge", hud));
		energyBar.group = T(energyBar.gameObject, "Energy Group");
		// The widgets are ordered front, back, empty, and the locators hidden (y 500) then shown
		// (y 250).
		energyBar.widgets = new[] { "Energy Front", "Energy Back", "Energy Empty" }.Select(n => Add<UIWidget>(Go(n, energyBar.group.gameObject))).ToArray();
		energyBar.locators = new[] { T(energyBar.gameObject, "Energy Hidden", new Vector3(0, 500, 0)), T(energyBar.gameObject, "Energy Shown", new Vector3(0, 250, 0)) };
		// The sync component sits on the gauge object and points back at it.
		Add<UISync_EnergyBar>(energyBar.gameObject).healthGaugeBar = energyBar;

		// The gameplay info panel is the image variant, so Info also gives it the four image
		// objects.
		view.infoPanel = Info<InfoPanelWithImage>(uiRootObj, "Gameplay InfoPanel", radio);
		// The control mode panel is made before Lobby runs, because the lobby's left panel takes
		// it from the view.
		view.controlModePanel = ControlMode(uiRootObj, input);

		// The invoker holds the same switcher and pool instances as the view.
		KnightGameplayInvoker invoker = gameplay.gameplayInvoker = Add<KnightGameplayInvoker>(Go("KnightGameplayInvoker", world));
		invoker.gameplayView = view;
		invoker.poolStuffSwticher = stuff;
		invoker.poolEntity = view.poolEntity;
		invoker.poolMiniBoss = view.poolMiniBoss;

		PreloadDirector preload = Add<PreloadDirector>(Go("PreloadDirector"));
		preload.fadingPanel = fading;
		preload.loadingPanel = loading;
		// Preload gets the same invoker, fading panel and loading panel that the gameplay director
		// holds.
		preload.gameplayInvoker = invoker;

		LobbyDirector lobby = Lobby(uiRootObj, view, levelData, radio);
		ResultDirector result = Result(uiRootObj, lobby);

		// The chapters are listed preload, lobby, gameplay, result, and the master starts at
		// PRELOAD.
		master.childDirectors = new ChildDirector[] { preload, lobby, gameplay, result };
		master.beginChapter = MasterDirector.Chapter.PRELOAD;
	}

	static LobbyDirector Lobby(GameObject uiRootObj, KnightGameplayView view, LevelDataPlayerIO levelData, RadioController radio)
	{
		LobbyDirector lobby = Add<LobbyDirector>(Go("LobbyDirector"));
		GameObject ui = lobby.uiGroup = Go("Lobby UI", uiRootObj);
		lobby.gameplayView = view;
		lobby.levelDataPlayerIO = levelData;
		lobby.coinsLabel = Label(ui, "Coins Label", "0");
		lobby.infoPanel = Info<InfoPanel>(ui, "Lobby InfoPanel", radio);
		// The lobby holds both info panel variants; only the image one gets image objects.
		lobby.infoImagePanel = Info<InfoPanelWithImage>(ui, "Lobby InfoPanelWithImage", radio);

		LeaderboardPanel board = lobby.leaderboardPanel = Add<LeaderboardPanel>(Go("LeaderboardPanel", ui));
		board.obj = Go("Leaderboard", board.gameObject);
		board.closeButton = Button(board.obj, "Leaderboard Close");
		// There are six leaderboard rows, each with a row object, picture, name label and score
		// label, and each row gets its own default profile art.
		board.cells = Enumerable.Range(0, 6).Select(i =>
		{
			LeaderboardCell cell = Add<LeaderboardCell>(Go("Cell " + i, board.obj));
			cell.obj = Go("Cell " + i + " Row", cell.gameObject);
			cell.imageView = Add<UITexture>(Go("Cell " + i + " Picture", cell.obj));
			cell.nameLabel = Label(cell.obj, "Cell " + i + " Name");
			cell.scoreLabel = Label(cell.obj, "Cell " + i + " Score");
			cell.defaultTex = Art("Default Profile");
			return cell;
		}).ToArray();

		ShopPanel shop = lobby.shopPanel = Add<ShopPanel>(Go("ShopPanel", ui));
		shop.groupObj = Go("Shop", shop.gameObject);
		shop.trans = new[] { T(shop.groupObj, "Shop Board") };
		// Close comes first, followed by three buy buttons in the same revive, power start, shield
		// order as the price and amount labels.
		shop.buttons = new[] { "Shop Close", "Buy Revive", "Buy Power Start", "Buy Shield" }.Select(n => Button(shop.trans[0].gameObject, n)).ToArray();
		shop.priceLabels = new[] { "Revive Price", "Power Start Price", "Shield Price" }.Select(n => Label(shop.trans[0].gameObject, n)).ToArray();
		shop.amountLabels = new[] { "Revive Amount", "Power Start Amount", "Shield Amount" }.Select(n => Label(shop.trans[0].gameObject, n)).ToArray();
		// colliders reads each button's BoxCollider in button order.
		shop.colliders = shop.buttons.Select(b => (Collider)b.GetComponent<BoxCollider>()).ToArray();
		shop.widgets = new[] { Add<UIWidget>(Go("Shop Dim", shop.groupObj)) };
		shop.rotateBackAndForth = Swing(shop.trans[0].gameObject, "Shop Sign");

		LobbyRightPanelController right = lobby.rightPanelController = Add<LobbyRightPanelController>(Go("Lobby Right", ui));
		right.motionManager = Add<Jalratra_JuicyMotionManager>(Go("Lobby Motion", ui));
		right.groupTran = T(right.gameObject, "Right Group");
		// trans is ordered title, play group, login group, background. The play and login groups
		// start 600 to the right, and the two buttons below are children of trans[1] and trans[2].
		right.trans = new[] { T(right.groupTran.gameObject, "Title"), T(right.groupTran.gameObject, "Play Group", new Vector3(600, -100, 0)),
			T(right.groupTran.gameObject, "Login Group", new Vector3(600, -250, 0)), T(right.groupTran.gameObject, "Lobby Background") };
		right.buttons = new[] { Button(right.trans[1].gameObject, "Play Button"), Button(right.trans[2].gameObject, "Facebook Login Button") };
		right.playBtnLabel = Label(right.buttons[0].gameObject, "Play Label", "Play");
		Label(right.buttons[1].gameObject, "Login Label", "Login with Facebook");
		right.locators = new[] { T(right.gameObject, "Right Hidden"), T(right.gameObject, "Right Shown") };
		right.profileObj = Go("Profile", right.trans[2].gameObject);
		right.profileNameLabel = Label(right.profileObj, "Profile Name");
		right.profilePic = Add<UITexture>(Go("Profile Picture", right.profileObj));
		// The profile starts inactive inside the login group.
		right.profileObj.SetActive(false);

		// The left panel is referenced from both the lobby and the right panel.
		LobbyLeftPanelController left = lobby.leftPanelController = right.leftPanelController = Add<LobbyLeftPanelController>(Go("Lobby Left", ui));
		left.groupTran = T(left.gameObject, "Left Group");
		left.locators = new[] { T(left.gameObject, "Left Hidden", new Vector3(-300, 0, 0)), T(left.gameObject, "Left Shown") };
		// Button order matters: indices 1 and 2 get the SFX and BGM sprite widgets, and index 3 is
		// the leaderboard button whose collider and widget the lobby holds.
		string[] names = { "Settings Button", "SFX Button", "BGM Button", "Leaderboard Button", "Control Mode Button", "Shop Button" };
		left.buttons = names.Select(n => Button(left.groupTran.gameObject, n)).ToArray();
		left.trans = left.buttons.Select(b => b.transform).ToArray();
		left.spriteWidgets = new[] { Add<UI2DSprite>(left.buttons[1].gameObject), Add<UI2DSprite>(left.buttons[2].gameObject) };
		// The sprites come in on/off pairs, SFX at 0 and 1 and BGM at 2 and 3.
		left.sprites = new[] { "SFX On", "SFX Off", "BGM On", "BGM Off" }.Select(SpriteArt).ToArray();
		left.leaderboardPanel = board;
		left.shopPanel = shop;
		// This comes from the view, so ControlMode must have run before Lobby.
		left.controlModePanel = view.controlModePanel;
		lobby.leaderboardBtnCollider = left.buttons[3].GetComponent<BoxCollider>();
		lobby.leaderboardBtnWidget = Add<UIWidget>(left.buttons[3].gameObject);
		return lobby;
	}

	static ResultDirector Result(GameObject uiRootObj, LobbyDirector lobby)
	{
		ResultDirector result = Add<ResultDirector>(Go("ResultDirector"));
		GameObject ui = result.uiGroup = Go("Result UI", uiRootObj);
		result.lobbyDirector = lobby;
		// The buttons are replay, home, share.
		result.buttons = new[] { "Replay Button", "Home Button", "Share Button" }.Select(n => Button(ui, n)).ToArray();
		result.labels = new[] { Label(ui, "Result Score"), Label(ui, "Result Best") };
		ResultMidPanelController mid = result.midPanelController = Add<ResultMidPanelController>(Go("Result Mid", ui));
		mid.motionManager = Add<Jalratra_JuicyMotionManager>(Go("Result Motion", ui));
		mid.labels = new[] { "Result Header", "Round Score", "Best Score", "Max Combo", "Coins Earned", "Time Used" }.Select(n => Label(mid.gameObject, n)).ToArray();
		mid.avatarWidget = Add<UI2DSprite>(Go("Result Avatar", mid.gameObject));
		// trans is the avatar transform followed by the six mid labels, seven entries in all.
		mid.trans = new[] { mid.avatarWidget.transform }.Concat(mid.labels.Select(l => l.transform)).ToArray();
		mid.avatarDugdigAnim = Swing(mid.gameObject, "Avatar Swing");
		mid.newRecordObj = Go("New Record", mid.gameObject);
		Label(mid.newRecordObj, "New Record Label", "New Record!");
		// There are seven avatar sprites, named Result Avatar 0 to 6.
		mid.sprites = Enumerable.Range(0, 7).Select(i => SpriteArt("Result Avatar " + i)).ToArray();
		return result;
	}

	static ControlModePanel ControlMode(GameObject parent, InputSwitcher input)
	{
		ControlModePanel panel = Add<ControlModePanel>(Go("ControlModePanel", parent));
		GameObject group = Go("Control Mode", panel.gameObject);
		// objs[0] is the group itself and objs[1] to objs[3] are the three mode pictures; the
		// buttons are OK, left, right.
		panel.objs = new[] { group, Go("Mode A Picture", group), Go("Mode B Picture", group), Go("Mode C Picture", group) };
		panel.buttons = new[] { "Control Mode OK", "Control Mode Left", "Control Mode Right" }.Select(n => Button(group, n)).ToArray();
		panel.labels = new[] { Label(group, "Control Mode Header") };
		panel.inputSwitcher = input;
		return panel;
	}

	static T Info<T>(GameObject parent, string name, RadioController radio) where T : InfoPanel
	{
		T info = Add<T>(Go(name, parent));
		GameObject root = Go(name + " Window", info.gameObject);
		info.subGroup = root.transform;
		info.radioController = radio;
		// objs is indexed 0 window, 1 no-button group, 2 OK group, 3 yes/no group. The OK button
		// is built in objs[2], and yes and no in objs[3].
		info.objs = new[] { root, Go(name + " No Buttons", root), Go(name + " OK Group", root), Go(name + " YesNo Group", root) };
		info.buttons = new[] { Button(info.objs[2], name + " OK"), Button(info.objs[3], name + " Yes"), Button(info.objs[3], name + " No") };
		info.labels = new[] { Label(root, name + " Header"), Label(root, name + " Detail") };
		// Only the image variant gets the four image objects under the window.
		if (info is InfoPanelWithImage withImage)
			withImage.imageObjs = new[] { "Nothing", "Power Start", "Revive", "Shield" }.Select(n => Go(name + " Image " + n, root)).ToArray();
		return info;
	}

	static ComboLabelEffect2 LabelEffect(GameObject parent, string name, Vector3 hide)
	{
		ComboLabelEffect2 effect = Add<ComboLabelEffect2>(Go(name + " Effect", parent));
		effect.motionManager = Add<Jalratra_JuicyMotionManager>(Go(name + " Motion", effect.gameObject));
		effect.label = Label(effect.gameObject, name + " Label");
		// The label serves as the widget, and its transform as the effect's transform, so all
		// three fields name one object.
		effect.widget = effect.label;
		effect.tran = effect.label.transform;
		effect.relativeHidePos = hide;
		return effect;
	}

	static SimpleButton PlayButton(GameObject parent, string name, Vector3 worldPos)
	{
		GameObject go = Go(name, parent);
		// position is world space, so the parent group's placement at this moment does not offset
		// the given point. The 0.4 box is in the same world units.
		go.transform.position = worldPos;
		go.layer = UILayer;
		Add<BoxCollider>(go).size = new Vector3(0.4f, 0.4f, 0.4f);
		SimpleButtonEffect effect = Add<SimpleButtonEffect>(go);
		effect.tran = go.transform;
		effect.locator = go.transform;
		// This loads a path that KnightPrefabs registers, so that must have run first.
		effect.particlePrefab = (GameObject)Resources.Load("Particles/Button Hit");
		return Add<SimpleButton>(go);
	}

	static RotateBackAndForth Swing(GameObject parent, string name)
	{
		RotateBackAndForth swing = Add<RotateBackAndForth>(Go(name, parent));
		swing.tran = swing.transform;
		swing.back = T(swing.gameObject, name + " Back");
		swing.forth = T(swing.gameObject, name + " Forth");
		// Only forth is turned, 10 degrees about z; back keeps its default rotation.
		swing.forth.localRotation = Quaternion.Euler(0, 0, 10);
		return swing;
	}

	static WG_RotateDistance Rotator(GameObject parent, string name)
	{
		WG_RotateDistance rotator = Add<WG_RotateDistance>(Go(name, parent));
		rotator.tran = rotator.transform;
		return rotator;
	}

	static ModelController Model(GameObject parent, string name)
	{
		// The controller and animator sit on a new child named after the model, with a skinned
		// renderer on a grandchild.
		ModelController model = Add<ModelController>(Go(name, parent));
		model.modelAnimator = Add<Animator>(model.gameObject);
		Add<SkinnedMeshRenderer>(Go(name + " Skin", model.gameObject));
		return model;
	}

	static void MeshParts(GameObject go, CW_PackTextures pack, out CW_MeshFactory factory, out CW_MeshPool pool)
	{
		factory = Add<CW_MeshFactory>(go);
		factory.packTextures = pack;
		factory._meshFilter = Add<MeshFilter>(go);
		factory._renderer = Add<MeshRenderer>(go);
		// The material is named after the object it belongs to.
		factory._material = new Material { name = go.name };
		pool = Add<CW_MeshPool>(go);
		pool.meshFactory = factory;
	}

	static GeneralPoolReceipt Receipt(string folder, int count, int preload, int max)
	{
		GeneralPoolReceipt receipt = Add<GeneralPoolReceipt>(Go(folder + " Receipt"));
		receipt.foldderPath = folder;
		// Paths are two-digit indices: count 3 gives "00", "01", "02", and count 0 gives empty
		// arrays. preload and max repeat once per path, so all three arrays share a length.
		receipt.prefabPaths = Enumerable.Range(0, count).Select(i => i.ToString("d2")).ToArray();
		receipt.preloadAmountArray = Enumerable.Repeat(preload, count).ToArray();
		receipt.maxAmountArray = Enumerable.Repeat(max, count).ToArray();
		return receipt;
	}

	static GeneralPool Pool(GameObject parent, string name, GeneralPoolReceipt[] receipts)
	{
		GeneralPool pool = Add<GeneralPool>(Go(name, parent));
		pool.receiptObjs = receipts;
		// The receipts are reparented under the pool object, and the same array is kept as
		// receiptObjs.
		foreach (GeneralPoolReceipt r in receipts) r.transform.parent = pool.transform;
		return pool;
	}

	/// <summary>Two pools with a receipt per theme (folder/ThemeNN/NN prefabs).</summary>
	static PoolSwitcher Switcher(GameObject parent, string name, string folder, int count, int preload, int max)
	{
		PoolSwitcher switcher = Add<PoolSwitcher>(Go(name, parent));
		// Pools A and B each get their own Themes receipts, so every receipt is built twice. For
		// theme 3 the folder is "Stuff/Theme03".
		switcher.pools = new[] { "A", "B" }.Select(p => Pool(switcher.gameObject, name + " " + p,
			Enumerable.Range(0, Themes).Select(t => Receipt(folder + "/Theme" + t.ToString("d2"), count, preload, max)).ToArray())).ToArray();
		return switcher;
	}

	static Test_Paticle TestParticles()
	{
		Test_Paticle p = Add<Test_Paticle>(Go("Test_Paticle"));
		GameObject knight = p.gameObject;
		p.berserk = Go("Berserk Aura", knight);
		p.powerStartParticle = Go("Power Start Aura", knight);
		// The power start aura starts inactive, while the berserk aura is left as Go made it.
		p.powerStartParticle.SetActive(false);
		p.privotHammer = T(knight, "Hammer Hand");
		p.privotCenter = T(knight, "Knight Center");
		p.privotFloor = T(knight, "Knight Floor");
		p.privotRing = T(knight, "Knight Ring");
		p.hammerObj = Go("Hammer", p.privotHammer.gameObject);
		p.hammerSpinAnim = Spin(p.hammerObj);
		// This replaces the two collect particles that Spin has just set on the hammer's
		// animation.
		p.hammerSpinAnim.particles = new[] { (GameObject)Resources.Load("Particles/Hammer Hit") };
		p.nullStone = Go("Null Stone", knight);
		p.potion = (GameObject)Resources.Load("Particles/Potion");
		p.smoke = (GameObject)Resources.Load("Particles/Smoke");
		p.recovery = (GameObject)Resources.Load("Particles/Recovery");
		p.ringPowerStart = (GameObject)Resources.Load("Particles/Power Start Ring");
		p.nullStoneFail = (GameObject)Resources.Load("Particles/Null Stone Break");
		p.hammerParticle = (GameObject)Resources.Load("Particles/Hammer Smash");
		return p;
	}

	static SpinAnimation Spin(GameObject go)
	{
		SpinAnimation spin = Add<SpinAnimation>(go);
		// The body child is named after the object plus " Body". Monster builds its model
		// controller and blood pivot on it.
		spin.monTran = T(go, go.name + " Body");
		spin.explosiveParticle = (GameObject)Resources.Load("Particles/Explosion");
		spin.particles = new[] { (GameObject)Resources.Load("Particles/Collect"), (GameObject)Resources.Load("Particles/Collect Air") };
		return spin;
	}

	/// <summary>The prefabs the pools and particles load: art is blank, parts are what the performers drive.</summary>
	static void KnightPrefabs()
	{
		// These particles are registered before the prefabs below because Spin and the obstacle
		// builders load them. The list covers every "Particles/" path that this file loads.
		foreach (string n in new[] { "Explosion", "Collect", "Collect Air", "Hammer Hit", "Potion", "Smoke", "Recovery", "Power Start Ring",
			"Null Stone Break", "Hammer Smash", "Button Hit", "Blood", "Slash", "Brick Piece", "Log Piece", "Hit Spark" })
			Host.RegisterPrefab("Particles/" + n, Add<ParticleSystem>(Go(n)).gameObject);
		for (int t = 0; t < Themes; t++)
		{
			// Each theme gets a 64 by 64 centre texture and a 32 by 64 side texture under a
			// two-digit suffix, such as Ground_Cen_03.
			Host.RegisterAsset("GroundTexture/Ground_Cen_" + t.ToString("d2"), Art("Ground Center " + t, 64, 64));
			Host.RegisterAsset("GroundTexture/Ground_Side_" + t.ToString("d2"), Art("Ground Side " + t, 32, 64));
		}

		// A builder's index in this array becomes the NN in "Stuff/ThemeTT/NN", so the array must
		// keep the 8 entries the stuff switcher asks for.
		GameObject[] stuff = {
			Monster("Monster"), Bomb("Bomb"), Monster("Monster Spare"), Brick("Brick Wall"), Gate("Gate"),
			Monster("Monster Spare 2"), ShieldMonster("Shield Monster"), Log("Wood Wall") };
		GameObject[] environment = Enumerable.Range(0, EnvironmentTypes).Select(i => Go("Environment " + i.ToString("d2"))).ToArray();
		for (int t = 0; t < Themes; t++)
		{
			// The same stuff and environment objects are registered for every theme, while a new
			// MiniBoss is built for each theme.
			for (int i = 0; i < stuff.Length; i++) Host.RegisterPrefab("Stuff/Theme" + t.ToString("d2") + "/" + i.ToString("d2"), stuff[i]);
			for (int i = 0; i < environment.Length; i++) Host.RegisterPrefab("Environment/Theme" + t.ToString("d2") + "/" + i.ToString("d2"), environment[i]);
			GameObject boss = Monster("MiniBoss " + t);
			Host.RegisterPrefab("MiniBoss/" + t.ToString("d2"), boss);
		}
		// Each entity's index becomes its "Entity/NN" path, and each one gets a spin animation.
		string[] entities = { "Heart", "Fever", "Null Stone Pickup", "Floating Heart", "Null Stone Item", "Coin", "Hammer Pickup" };
		for (int i = 0; i < entities.Length; i++)
		{
			GameObject go = Go(entities[i]);
			Spin(go);
			Host.RegisterPrefab("Entity/" + i.ToString("d2"), go);
		}
	}

	static GameObject Monster(string name)
	{
		GameObject go = Go(name);
		SpinAnimation spin = Spin(go);
		OBS_Blood blood = Add<OBS_Blood>(go);
		blood.privot = spin.monTran;
		blood.blood = (GameObject)Resources.Load("Particles/Blood");
		blood.slash = (GameObject)Resources.Load("Particles/Slash");
		// The model controller lives on the spin body child, which is also the blood pivot.
		MonsterModelController model = blood.monsterController = Add<MonsterModelController>(spin.monTran.gameObject);
		model._tran = spin.monTran;
		model._animator = Add<Animator>(spin.monTran.gameObject);
		model.Attackclip = new AnimationClip { name = "Attack" };
		// Monster sets the blood component as the performer; Brick, Log and ShieldMonster start
		// from Monster and overwrite it with their own.
		spin.animPerformer = blood;
		return go;
	}

	static GameObject Bomb(string name)
	{
		GameObject go = Go(name);
		Spin(go);
		return go;
	}

	static GameObject Gate(string name)
	{
		GameObject go = Go(name);
		SpinAnimation spin = Spin(go);
		OBS_Gate gate = Add<OBS_Gate>(go);
		// There are four materials, solid and clear versions for the frame and the bars.
		gate.mats = new[] { "Gate Solid", "Gate Bars Solid", "Gate Clear", "Gate Bars Clear" }.Select(n => new Material { name = n }).ToArray();
		gate.rendererA = Add<MeshRenderer>(Go("Gate Frame", go));
		gate.rendererB = new[] { Add<MeshRenderer>(Go("Gate Bars", go)) };
		spin.animPerformer = gate;
		return go;
	}

	static GameObject ShieldMonster(string name)
	{
		GameObject go = Monster(name);
		OBS_Shield shield = Add<OBS_Shield>(go);
		// The shield gets its own spin on a child. GetComponent on the root still returns the
		// monster's spin, which now performs through the shield.
		shield.shieldSpinAnim = Spin(Go("Shield", go));
		go.GetComponent<SpinAnimation>().animPerformer = shield;
		return go;
	}

	static GameObject Brick(string name)
	{
		GameObject go = Monster(name);
		OBS_Brick brick = Add<OBS_Brick>(go);
		brick.logIdle = Go("Brick Idle", go);
		brick.logAction = Go("Brick Action", go);
		Add<Animator>(brick.logAction);
		Add<MeshRenderer>(Go("Brick Mesh", brick.logAction));
		// There are five brick hit textures, numbered 0 to 4.
		brick.hitBrick = Enumerable.Range(0, 5).Select(i => Art("Brick Hit " + i)).ToArray();
		brick.privotwall = Go("Brick Pivot", go);
		brick.privotHit = Go("Brick Hit Pivot", go);
		brick.wall = (GameObject)Resources.Load("Particles/Brick Piece");
		// Normal and berserk hits share the one Hit Spark prefab.
		brick.paticleHit = brick.paticHitBerserk = (GameObject)Resources.Load("Particles/Hit Spark");
		go.GetComponent<SpinAnimation>().animPerformer = brick;
		return go;
	}

	static GameObject Log(string name)
	{
		GameObject go = Monster(name);
		OBS_Log log = Add<OBS_Log>(go);
		log.logIdle = Go("Log Idle", go);
		log.logAction = Go("Log Action", go);
		Add<Animator>(log.logAction);
		Add<MeshRenderer>(Go("Log Mesh", log.logAction));
		log.hitlog = Enumerable.Range(0, 5).Select(i => Art("Log Hit " + i)).ToArray();
		log.privotwood = Go("Log Pivot", go);
		log.privotHit = Go("Log Hit Pivot", go);
		log.wood = (GameObject)Resources.Load("Particles/Log Piece");
		// As with the brick, normal and berserk hits share the Hit Spark prefab.
		log.paticleHit = log.paticHitBerserk = (GameObject)Resources.Load("Particles/Hit Spark");
		go.GetComponent<SpinAnimation>().animPerformer = log;
		return go;
	}
}
