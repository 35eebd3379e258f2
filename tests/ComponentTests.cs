/*
 * Checks the shared scene components one at a time. Each test builds a small hierarchy inside
 * Host.Build, using Go to make named children at set positions, then advances frames and asserts
 * on transforms, meshes, textures, labels, files and callbacks. Objects that get instantiated are
 * registered as prefabs by name first. References set inside the build callback are kept in
 * locals, or in C8 in a dictionary, so the assertions can reach them after the build returns.
 * Tests backed by files write their inputs under dataFolder or Application.dataPath before driving
 * the component.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>C2-C9: the shared components, built with the host API and driven frame by frame.</summary>
public class ComponentTests : EngineTest
{
	static GameObject Go(string name, GameObject parent = null, Vector3 pos = default) { return Scenes.Child(parent, name, pos); }

	[Fact]
	public void C2_TheDialogueRevealsAnswersMovesTheHighlightAndReportsTheChoice()
	{
		GGJ_DialogueChoiseController menu = null;
		Host.Build(() =>
		{
			menu = Go("Dialogue").AddComponent<GGJ_DialogueChoiseController>();
			menu.labels = Enumerable.Range(0, 3).Select(i => Go("Answer " + i, menu.gameObject, new Vector3(0, -i, 0)).AddComponent<TextMesh>()).ToArray();
			menu.fxLabels = menu.labels.Select(l => l.gameObject.AddComponent<Jalratra_TextFXLabel>()).ToArray();
			menu.bgBox = Go("Box", menu.gameObject).transform;
		});
		// The answer labels stay hidden until Show, and right after Show the third one still holds
		// defaultText.
		Assert.False(menu.labels[0].gameObject.activeSelf);
		int chosen = -1;
		menu.enterChoiceDelegate = i => chosen = i;
		menu.Show(new[] { "Yes please", "No", "Maybe later" });
		Assert.Equal(GGJ_DialogueChoiseController.defaultText, menu.labels[2].text);
		// After 0.3 seconds the first answer is mid-reveal: it has the 10 characters of "Yes
		// please" and starts with Y, but does not match yet. By 1.5 seconds all three read their
		// full text.
		Host.Run(0.3f);
		string reveal = menu.labels[0].text;
		Assert.Equal(10, reveal.Length);
		Assert.StartsWith("Y", reveal);
		Assert.NotEqual("Yes please", reveal);
		Host.PressKey(KeyCode.S);
		Host.Run(1.2f);
		Assert.Equal(new[] { "Yes please", "No", "Maybe later" }, menu.labels.Select(l => l.text));
		// Up wraps from the first answer to the third, so the box settles at label 2's height.
		// Down and S then each step once, with wrap, from 2 to 0 to 1, so Return reports 1 and
		// hides the box.
		Host.PressKey(KeyCode.UpArrow);
		Host.Step();
		Host.Run(0.5f);
		Assert.Equal(menu.labels[2].transform.localPosition.y, menu.bgBox.localPosition.y, 1);
		Host.PressKey(KeyCode.DownArrow);
		Host.Step();
		Host.PressKey(KeyCode.S);
		Host.Step();
		Host.PressKey(KeyCode.Return);
		Host.Step();
		Assert.Equal(1, chosen);
		Assert.False(menu.bgBox.gameObject.activeSelf);
	}

	[Fact]
	public void C3_DrawMeshPacksDrawsInspectorNodesAndHitTestsTouches()
	{
		DrawMeshController dmc = null;
		DrawNodeInspectorParent parent = null;
		DrawMeshEventTracker tracker = null;
		Host.Build(() =>
		{
			GameObject go = Go("DrawMesh");
			dmc = go.AddComponent<DrawMeshController>();
			dmc.textures = new[] { new Texture2D(64, 32) { name = "Bar" }, new Texture2D(16, 16) { name = "Dot" } };
			dmc.isUseRenderer = true;
			dmc.targetMeshFilter = go.AddComponent<MeshFilter>();
			dmc.targetRenderer = go.AddComponent<MeshRenderer>();
			dmc.targetCamera = Go("Camera").AddComponent<Camera>();
			parent = Go("Inspectors").AddComponent<DrawNodeInspectorParent>();
			parent.dmc = dmc;
			// Top and Back are active, with sprite indexes 1 and 0, depths 5 and 1, at x 100 and
			// -50. Off is inactive and must be left out of the nodes.
			foreach (var (name, index, depth, x, active) in new[] { ("Top", 1, 5, 100f, true), ("Back", 0, 1, -50f, true), ("Off", 1, 0, 0f, false) })
			{
				DrawNodeInspector inspector = Go(name, parent.gameObject).AddComponent<DrawNodeInspector>();
				inspector.index = index; inspector.depth = depth; inspector.pos = new Vector3(x, 20, 0); inspector.name = name;
				inspector.gameObject.SetActive(active);
			}
			tracker = Go("Tracker").AddComponent<DrawMeshEventTracker>();
			tracker.dmc = dmc;
		});
		Host.Step();
		// One frame renames each inspector as [index]:depth name, finds Dot at sprite index 1 and
		// makes the camera orthographic.
		Assert.Equal("[1]:5 Top", parent.transform.GetChild(0).name);
		Assert.Equal(1, dmc.GetSpriteIndexFromKey("Dot"));
		Assert.True(dmc.targetCamera.orthographic);

		// AddNodes turns the inspector parent off and keys the active inspectors by name, Back
		// getting the lower id.
		parent.AddNodes();
		Assert.False(parent.gameObject.activeSelf);
		Assert.Equal(new[] { "Back", "Top" }, parent.GetNodeDict().OrderBy(p => p.Value.id).Select(p => p.Key));
		dmc.UpdateUvs();
		Vector3[] v = dmc.GetMesh().vertices;
		// Back uses Bar, which is 64 × 32, so its first corner is at (-50 - 32, 20 + 16). Vertex 7
		// is the last corner of Top's 16 × 16 Dot quad, at z 1. Vertex 8, past the two nodes, is
		// parked at y -100000 with a clear colour.
		Assert.Equal(new Vector3(-50 - 32, 20 + 16, 0), v[0]);
		Assert.Equal(new Vector3(100 + 8, 20 - 8, 1), v[7]);
		Assert.Equal(-100000f, v[8].y);
		Assert.Equal(Color.clear, dmc.GetMesh().colors[8]);

		DrawMeshController.DrawNode top = parent.GetNodeDict()["Top"];
		// Hit points are screen pixels around the (640, 360) centre, scaled by Screen.height /
		// 768. A point 20 units right of Top's centre misses with the third argument at 1 but hits
		// at 3.
		float unit = Screen.height / 768f;
		Assert.True(tracker.GetIsHit(top, new Vector3(640 + 100 * unit, 360 + 20 * unit, 0), 1f));
		Assert.False(tracker.GetIsHit(top, new Vector3(640 + 120 * unit, 360 + 20 * unit, 0), 1f));
		Assert.True(tracker.GetIsHit(top, new Vector3(640 + 120 * unit, 360 + 20 * unit, 0), 3f));

		parent.gameObject.SetActive(true);
		// The two unnamed inspectors share the key "", so after re-adding there is one entry for
		// them besides Back and Top.
		Go("Unnamed 1", parent.gameObject).AddComponent<DrawNodeInspector>();
		Go("Unnamed 2", parent.gameObject).AddComponent<DrawNodeInspector>();
		parent.AddNodes();
		Assert.False(parent.gameObject.activeSelf);
		Assert.Equal(new[] { "", "Back", "Top" }, parent.GetNodeDict().Keys.OrderBy(k => k));
	}

	[Fact]
	public void C4_TheBezierGroundIsPaintedAndGetsItsColliders()
	{
		SetPixelBezier ground = null;
		PlatformMeshCollider platform = null;
		PlatformEdgeCollider edge = null;
		Jalratra_BezierCurveGroup curve = null;
		Host.Build(() =>
		{
			GameObject holder = Go("Ground Holder");
			ground = Go("Ground", holder).AddComponent<SetPixelBezier>();
			ground.gameObject.AddComponent<MeshRenderer>().enabled = false;
			ground.transform.localScale = new Vector3(10, 4, 1);
			ground.sourceTexture = new Texture2D(8, 8);
			for (int x = 0; x < 8; x++) for (int y = 0; y < 8; y++) ground.sourceTexture.SetPixel(x, y, Color.green);
			// The 8 × 8 green source is painted into a 32 × 32 texture.
			ground.overrideTexWidth = ground.overrideTextHeight = 32;
			curve = Go("Curve").AddComponent<Jalratra_BezierCurveGroup>();
			// The four points sit at heights -0.25, 0.25, 0.25 and -0.25. As a cubic curve at t
			// 0.5 they give 0.125 × (-0.25) + 0.375 × 0.25 + 0.375 × 0.25 + 0.125 × (-0.25) =
			// 0.125, the value checked below.
			foreach (float y in new[] { -0.25f, 0.25f, 0.25f, -0.25f }) Go("Point", curve.gameObject, new Vector3(0, y, 0));
			ground.sourceBezierCurveGroup = curve;
			platform = Go("Collider", holder).AddComponent<PlatformMeshCollider>();
			platform.gameObject.AddComponent<MeshCollider>();
			ground.platformMeshCollider = platform;
			edge = Go("Edge").AddComponent<PlatformEdgeCollider>();
			edge.edgeCollider = edge.gameObject.AddComponent<EdgeCollider2D>();
			edge.sourceBezierCurveGroup = curve;
		});
		Assert.Equal(0.125f, curve.GetBezierPointScaled(0.5f).y, 3);
		Host.Step();
		// One frame paints the texture and turns the renderer back on. Pixel (16, 15) is opaque,
		// (16, 25) and the edge pixel (0, 10) are clear, and the curve object is switched off.
		Texture2D painted = (Texture2D)ground.GetComponent<Renderer>().material.mainTexture;
		Assert.True(ground.GetComponent<Renderer>().enabled);
		Assert.Equal(1f, painted.GetPixel(16, 15).a);
		Assert.Equal(0f, painted.GetPixel(16, 25).a);
		Assert.Equal(0f, painted.GetPixel(0, 10).a);
		Assert.False(curve.gameObject.activeSelf);
		// The platform collider has a vertex pair at each of 23 samples and two triangles, six
		// indices, for each of the 22 gaps between them: 46 vertices and 132 indices.
		Mesh collider = platform.GetComponent<MeshCollider>().sharedMesh;
		Assert.Equal(2 * 23, collider.vertices.Length);
		Assert.Equal(6 * 22, collider.triangles.Length);
		// The holder is moved to x -2.5, and the edge collider closes its five points by repeating
		// the first as the last.
		Assert.Equal(-2.5f, ground.transform.parent.localPosition.x);
		Assert.Equal(5, edge.edgeCollider.points.Length);
		Assert.Equal(edge.edgeCollider.points[0], edge.edgeCollider.points[4]);
	}

	[Fact]
	public void C5_PickupsSpawnAtFreeLocatorsAndAreCollected()
	{
		PF_RefractorGenerator generator = null;
		Host.Build(() =>
		{
			Go("Director").AddComponent<PF_GameplayDirector>();
			GameObject pickup = Go("Refractor");
			pickup.AddComponent<BoxCollider>();
			Host.RegisterPrefab("Refractor", pickup);
			GameObject burst = Go("Burst");
			Host.RegisterPrefab("Burst", burst);
			generator = Go("Generator").AddComponent<PF_RefractorGenerator>();
			generator.refractorDNA = pickup;
			generator.particleDNA = burst;
			generator.locators = Enumerable.Range(0, 5).Select(i => Go("Locator " + i, generator.gameObject, new Vector3(i * 10, 0, 0)).transform).ToArray();
			PF_RefractorSensor sensor = Go("Sensor", null, new Vector3(100, 0, 0)).AddComponent<PF_RefractorSensor>();
			sensor.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			sensor.refractorGenerator = generator;
		});
		// About two seconds in, one pickup exists and locator 0 is switched off while it is
		// occupied. Ten seconds later there are four, and locator 4 is still free.
		Host.Run(2.1f);
		GameObject[] pickups = Host.AllActive().Where(o => o.name == "Refractor(Clone)").ToArray();
		Assert.Single(pickups);
		Assert.False(generator.locators[0].gameObject.activeSelf);
		Host.Run(10f);
		Assert.Equal(4, Host.AllActive().Count(o => o.name == "Refractor(Clone)"));
		Assert.True(generator.locators[4].gameObject.activeSelf);
		// Moving a pickup onto the trigger sensor collects it within two frames: it is destroyed,
		// one Burst is spawned and a count line is logged.
		pickups[0].transform.position = new Vector3(100, 0, 0);
		Host.Step();
		Host.Step();
		Assert.False(pickups[0]);
		Assert.Single(Host.AllActive(), o => o.name == "Burst(Clone)");
		Assert.Contains("Refractor collected : 1", Debug.Lines);
	}

	[Fact]
	public void C6_TheWireframeSwapsTheMeshAndGLDrawsAfterTheCamera()
	{
		// A quad made of four shared vertices and two triangles.
		Mesh cube = new Mesh { name = "Quad", vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, new Vector3(1, 1, 0) }, triangles = new[] { 0, 2, 1, 1, 2, 3 } };
		MeshFilter filter = null;
		SkinnedMeshRenderer skin = null;
		Host.Build(() =>
		{
			GameObject model = Go("Model");
			filter = model.AddComponent<MeshFilter>();
			filter.mesh = cube;
			model.AddComponent<SkinnedMeshRenderer>().sharedMesh = cube;
			model.AddComponent<TheAmazingWireframeGenerator>();
			GameObject skinned = Go("Skinned");
			skin = skinned.AddComponent<SkinnedMeshRenderer>();
			skin.sharedMesh = cube;
			skinned.AddComponent<TheAmazingWireframeGenerator>();
			GameObject cam = Go("Camera");
			cam.AddComponent<Camera>();
			cam.AddComponent<GL_Example>();
		});
		// The generator gives the filter a six-vertex mesh, one vertex per triangle corner,
		// coloured red, green and blue in each triangle. The skinned renderer on the same object
		// keeps the original quad, while the object with only a skinned renderer gets the
		// six-vertex mesh.
		Mesh wire = filter.mesh;
		Assert.Equal(6, wire.vertices.Length);
		Assert.Equal(new[] { Color.red, Color.green, Color.blue, Color.red, Color.green, Color.blue }, wire.colors);
		Assert.Equal(cube, filter.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh);
		Assert.Equal(6, skin.sharedMesh.vertices.Length);
		// After the camera renders, GL_Example has drawn one quad, with its corners in the listed
		// order, all in QUADS mode.
		Host.Step();
		Assert.Equal(new[] { Vector3.zero, Vector3.right, new Vector3(1, 1, 0), Vector3.up }, GL.Drawn.Select(d => d.vertex));
		Assert.All(GL.Drawn, d => Assert.Equal(GL.QUADS, d.mode));
	}

	[Fact]
	public void C7_WebImageTextFilesUtilitiesPoolsClocksAndNumbers()
	{
		string png = Path.Combine(dataFolder, "picture.png");
		Directory.CreateDirectory(dataFolder);
		byte[] header = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 40, 0, 0, 0, 30 };
		File.WriteAllBytes(png, header);
		UITexture view = null;
		Host.Build(() =>
		{
			WWWImaggeController loader = Go("Loader").AddComponent<WWWImaggeController>();
			loader.uiTexture = view = Go("View").AddComponent<UITexture>();
			loader.url = "file://" + png;
		});
		// After the Load button is clicked, the view takes the size read from the file written
		// above, 40 by 30.
		Host.Step();
		Host.ClickGUI("Load");
		Host.Run(0.2f);
		Assert.Equal((40, 30), (view.width, view.height));

		string files = Path.Combine(Application.dataPath, "Cysanex Asset", "Files");
		Directory.CreateDirectory(files);
		// The stats file alternates key lines and value lines.
		File.WriteAllText(Path.Combine(files, "stats.txt"), "speed\n1.5\nname\nknight");
		TextFileManager text = TextFileManager.shared;
		// A read returns the line after the key, null for a missing file and 0 for a missing float
		// key. A write succeeds only when both the file and the key exist, and 2.345 is stored
		// with two decimals as 2.35.
		Assert.Equal("knight", text.ReadStringDataFromFile("stats.txt", "name"));
		Assert.Equal(1.5f, text.ReadFloatDataFromFile("stats.txt", "speed"));
		Assert.Null(text.ReadStringDataFromFile("missing.txt", "name"));
		Assert.Equal(0f, text.ReadFloatDataFromFile("stats.txt", "power"));
		Assert.True(text.WriteDataToFile("stats.txt", "speed", 2.345f));
		Assert.False(text.WriteDataToFile("stats.txt", "power", "1"));
		Assert.False(text.WriteDataToFile("missing.txt", "speed", "1"));
		Assert.Equal("speed\n2.35\nname\nknight", File.ReadAllText(Path.Combine(files, "stats.txt")));

		Assert.Equal("1,234,567", Jalratra_Utility.GetCommaTextFromNumber(1234567));
		Assert.Equal("123,456", Jalratra_Utility.GetCommaTextFromNumber(123456));
		// 176400 seconds give 2 whole days, but also 49 hours and 2940 minutes, as totals rather
		// than remainders.
		Assert.Equal((2, 49, 2940), (Jalratra_Utility.GetDaysFromSeconds(176400), Jalratra_Utility.GetHoursFromSeconds(176400), Jalratra_Utility.GetMinuteFromSeconds(176400)));
		Assert.Equal(3.14f, Jalratra_Utility.RoundFloat(3.14159f, 2));

		GameObject dna = Go("Bubble");
		// The pool starts with two inactive copies. A third Spawn adds one named with a four-digit
		// count, and a despawned object is the next one spawned.
		Jalratra_SimplePoolManager simple = new Jalratra_SimplePoolManager(dna, Go("Bubbles").transform, 2);
		Assert.All(simple.objList, o => Assert.False(o.activeSelf));
		GameObject a = simple.Spawn(), b = simple.Spawn(), c = simple.Spawn();
		Assert.Equal(3, simple.objList.Count);
		Assert.Equal("Bubble 0003", c.name);
		simple.Despawn(a);
		Assert.Same(a, simple.Spawn());
		simple.DespawnAll();
		Assert.All(simple.objList, o => Assert.False(o.activeSelf));

		// Only the one-second alarm rings before StopAllClock at 1.2 seconds. The two-second one
		// never rings, and the group is left empty.
		ClockGroup clocks = new ClockGroup();
		int rang = 0;
		clocks.AddClock(TimerAlarm.LazyTimer(1f, () => rang++));
		clocks.AddClock(TimerAlarm.LazyTimer(2f, () => rang++));
		Host.Run(1.2f);
		clocks.StopAllClock();
		Host.Run(1.2f);
		Assert.Equal(1, rang);
		Assert.Empty(clocks.GetClockList());

		GameObject counter = Go("Counter");
		List<int> shown = new List<int>();
		bool finished = false;
		// Counting to 100 with 1.5 and 0.5 gives three steps of 100 / 3 = 33 in whole numbers,
		// then the exact target: 33, 66, 99, 100. The finish callback runs and the NumberRunner
		// component is removed.
		NumberRunner.RunNumber(counter, 100, n => shown.Add(n), () => finished = true, 1.5f, 0.5f);
		Host.Run(2f);
		Assert.Equal(new[] { 33, 66, 99, 100 }, shown);
		Assert.True(finished);
		Assert.Null(counter.GetComponent<NumberRunner>());

		List<int> first = new List<int>(), second = new List<int>();
		int finishes = 0;
		NumberRunner.RunNumber(counter, 100, n => first.Add(n), () => finishes++, 1.5f, 0.5f);
		Host.Run(0.6f);
		// A second run started on the same object 0.6 seconds in replaces the first. The first
		// stops after 33 and never finishes, and the second counts 3, 6, 9, 10, so there is one
		// finish in all.
		NumberRunner.RunNumber(counter, 10, n => second.Add(n), () => finishes++, 1.5f, 0.5f);
		Host.Run(2f);
		Assert.Equal(new[] { 33 }, first);
		Assert.Equal(new[] { 3, 6, 9, 10 }, second);
		Assert.Equal(1, finishes);
	}

	[Fact]
	public void C7_GeneralPoolFetchesCreatesToTheMaximumRecyclesAndObliterates()
	{
		GeneralPool pool = null;
		Host.Build(() =>
		{
			// The receipt loads Coin from the Pool folder, preloading one copy and allowing at
			// most two.
			Host.RegisterPrefab("Pool/Coin", Go("Coin"));
			pool = Go("Pool").AddComponent<GeneralPool>();
			GeneralPoolReceipt receipt = Go("Receipt", pool.gameObject).AddComponent<GeneralPoolReceipt>();
			receipt.foldderPath = "Pool";
			receipt.prefabPaths = new[] { "Coin" };
			receipt.preloadAmountArray = new[] { 1 };
			receipt.maxAmountArray = new[] { 2 };
			pool.receiptObjs = new[] { receipt };
		});
		// Nothing can be fetched until the receipt is loaded and preloading has finished.
		Assert.Null(pool.FetchObjectFromPool(0));
		bool loaded = false;
		pool.finishPreloadCallback = () => loaded = true;
		pool.LoadReceipt(0);
		pool.BeginPreload();
		Host.Run(0.1f);
		Assert.True(loaded);
		Assert.Equal(100f, pool.GetPreloadPercent());
		// Two fetches reach the maximum, so a third returns null. Names carry two four-digit
		// numbers and then the prefab name.
		GameObject first = pool.FetchObjectFromPool(0), second = pool.FetchObjectFromPool(0);
		Assert.Equal("0000_0000_Coin", first.name);
		Assert.True(first.activeSelf && second.activeSelf);
		Assert.Null(pool.FetchObjectFromPool(0));
		// A recycle succeeds once per checkout, and the recycled object is the next one fetched.
		Assert.True(pool.RecycleObjectToPool(first));
		Assert.False(pool.RecycleObjectToPool(first));
		Assert.Same(first, pool.FetchObjectFromPool(0));
		pool.RecycleAll();
		Assert.True(pool.GetIsNoWorkingObject(0));
		// After Obliterate the pool returns nothing, and the fetched object is destroyed by the
		// next frame.
		pool.Obliterate();
		Assert.Null(pool.FetchObjectFromPool(0));
		Host.Step();
		Assert.False(first);
	}

	[Fact]
	public void C8_SceneEffectsRunFrameByFrame()
	{
		var o = new Dictionary<string, Component>();
		Host.Build(() =>
		{
			MonoPointerHub hub = Go("Hub").AddComponent<MonoPointerHub>();
			// The hub maps PlayerTran to a player at z 10 and MainCamera to a camera at z 4.
			Transform player = Go("Player", null, new Vector3(0, 0, 10)).transform, cam = Go("Camera", null, new Vector3(0, 0, 4)).transform;
			hub.keyNames = new[] { "PlayerTran", "MainCamera" };
			hub.trans = new[] { player, cam };
			SWM_TextureOffseterController offsets = Go("Offsets").AddComponent<SWM_TextureOffseterController>();
			offsets.textureOfferterArray = Enumerable.Range(0, 3).Select(i => { GameObject g = Go("Layer " + i); g.AddComponent<MeshRenderer>(); return g.AddComponent<SWM_TextureOfferter>(); }).ToArray();
			offsets.parallaxObject = Go("Parallax").AddComponent<SWM_ParallaxObject>();
			offsets.parallaxObject.objs = new[] { Go("Hill", null, new Vector3(0, 0, 50)).transform };
			offsets.parallaxObject2 = Go("Parallax 2").AddComponent<SWM_ParallaxObject>();
			offsets.parallaxObject2.objs = new Transform[0];
			o["offsets"] = offsets;
			SWM_MovingCloud clouds = Go("Clouds").AddComponent<SWM_MovingCloud>();
			clouds.cloudTrans = new[] { Go("Cloud").transform };
			o["cloud"] = clouds.cloudTrans[0];
			Jalratra_RotateForever spin = Go("Spinner").AddComponent<Jalratra_RotateForever>();
			spin.tran = spin.transform;
			spin.speed = new Vector3(0, 90, 0);
			o["spin"] = spin;
			BlinkActive blink = Go("Blinker").AddComponent<BlinkActive>();
			blink.objs = new[] { Go("Blinking Light") };
			o["light"] = blink.objs[0].transform;
			CreateRing ring = Go("Ring Maker").AddComponent<CreateRing>();
			GameObject ringDna = Go("Ring");
			Host.RegisterPrefab("Ring", ringDna);
			ring.ring = ringDna;
			ring.createRing = ring.transform;
			GameObject sparks = Go("Sparks");
			sparks.AddComponent<CFX_ShurikenThreadFix>();
			o["sparks"] = Go("Spark", sparks).AddComponent<ParticleSystem>();
			GameObject bolt = Go("Bolt", null, new Vector3(5, 5, 5));
			bolt.AddComponent<PrepareLightningParticle>();
			o["bolt"] = bolt.transform;
			WG_RotateDistance wheel = Go("Wheel").AddComponent<WG_RotateDistance>();
			wheel.tran = wheel.transform;
			wheel.isAutoMove = true;
			o["wheel"] = wheel;
			WG_TextureOffseter warp = Go("Warp").AddComponent<WG_TextureOffseter>();
			warp._renderer = warp.gameObject.AddComponent<MeshRenderer>();
			warp.isAutoMove = true;
			o["warp"] = warp;
			Jalratra_NGUIGrid grid = Go("Grid").AddComponent<Jalratra_NGUIGrid>();
			grid.cells = new[] { Go("Cell A", grid.gameObject).transform, Go("Cell B", grid.gameObject).transform, Go("Cell C", grid.gameObject).transform };
			grid.offset = new Vector2(10, 0);
			grid.distance = new Vector2(50, 5);
			o["grid"] = grid;
			Jalratra_NGUIAnchor anchor = Go("Anchored").AddComponent<Jalratra_NGUIAnchor>();
			anchor.anchor = Go("Anchor", null, new Vector3(-400, 0, 0)).transform;
			anchor.relativeOffsetPercent = 50;
			o["anchor"] = anchor;
			Jalratra_NGUIAnchorMaster master = Go("Anchor Master").AddComponent<Jalratra_NGUIAnchorMaster>();
			master.targetsLeft = new[] { Go("Left").transform };
			master.targetsRight = new[] { Go("Right").transform };
			master.targetsCenter = new[] { Go("Center", null, new Vector3(3, 3, 3)).transform };
			o["master"] = master;
			Dorvorio_GridSnapper snapper = Go("Snapper").AddComponent<Dorvorio_GridSnapper>();
			snapper.tran = snapper.transform;
			Go("Loose", snapper.gameObject, new Vector3(1.4f, 2.6f, -0.2f));
			o["snapper"] = snapper;
			ChangeWidgetsDepth depth = Go("Depth").AddComponent<ChangeWidgetsDepth>();
			depth.modifyDepth = 3;
			o["widget"] = Go("Widget", depth.gameObject).AddComponent<UIWidget>();
			o["depth"] = depth;
			CurveMaterialUpdater curve = Go("Curve").AddComponent<CurveMaterialUpdater>();
			curve.Mats = new[] { new Material() };
			curve.apply = true;
			o["curve"] = curve;
			GameObject wood = Go("Wood");
			wood.AddComponent<OBS_WoodDown>().woodFail = wood;
			o["wood"] = wood.transform;
			G_TubeBar tube = Go("Tube Bar").AddComponent<G_TubeBar>();
			tube.bg = Go("Tube BG", tube.gameObject).AddComponent<UIWidget>();
			tube.tube = Go("Tube", tube.gameObject).AddComponent<UIWidget>();
			o["tube"] = tube;
		});
		// The first frame already creates a Ring clone.
		Host.Step();
		Assert.Contains(Host.AllActive(), g => g.name == "Ring(Clone)");
		Host.Run(1f);
		var offsetsC = (SWM_TextureOffseterController)o["offsets"];
		// After one second the shared displacement is 4. The hill moves back by it, from z 50 to
		// 46, and layer 0's texture offset becomes 4 × 0.2 = 0.8.
		Assert.Equal(4f, offsetsC.sharedDisplacement);
		Assert.Equal(46f, Host.Find("Hill").transform.position.z, 3);
		Assert.Equal(new Vector2(4 * 0.2f, 0), Host.Find("Layer 0").GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
		// After that second the cloud has drifted to about z 1, the spinner has turned 90 degrees
		// per second, and the spark system is playing. The bolt has been reset to its parent's
		// origin and its setup component removed.
		Assert.Equal(1f, ((Transform)o["cloud"]).position.z, 1);
		Assert.Equal(90f * Time.time, ((Component)o["spin"]).transform.eulerAngles.y, 0);
		Assert.True(((ParticleSystem)o["sparks"]).isPlaying);
		Assert.Equal(Vector3.zero, ((Transform)o["bolt"]).localPosition);
		Assert.Null(((Transform)o["bolt"]).GetComponent<PrepareLightningParticle>());
		// The wheel turns 0.3 degrees around z for each second of game time.
		Assert.Equal(0.3f * Time.time, ((Component)o["wheel"]).transform.localEulerAngles.z, 2);
		Material warpMat = ((WG_TextureOffseter)o["warp"])._renderer.material;
		Assert.Equal(0.3f, warpMat.GetTextureOffset("_MainTex").x, 3); // relativeSpeed x one game second
		// With timeScale at 0 the warp offset stays put for half a second, so it advances only
		// with scaled time.
		Time.timeScale = 0f;
		Vector2 paused = warpMat.GetTextureOffset("_MainTex");
		Host.Run(0.5f);
		Assert.Equal(paused, warpMat.GetTextureOffset("_MainTex"));
		Time.timeScale = 1f;
		// Cell 2 sits at the offset plus twice the spacing: (10 + 2 × 50, 0 + 2 × 5) = (110, 10).
		Assert.Equal(new Vector3(110, 10, 0), ((Jalratra_NGUIGrid)o["grid"]).cells[2].localPosition);
		Assert.Equal(new Vector3(200, 0, 0), ((Component)o["anchor"]).transform.localPosition);
		// Left targets go to minus half the screen width in a UI 768 units tall: 768 × 1280 / 720
		// / 2 ≈ 682.67, so x ≈ -682.67. Centre targets go to the origin. After the width becomes
		// 720, ScreenResized puts Right at 768 × 720 / 720 / 2 = 384.
		Assert.Equal(-768f * 1280 / 720 / 2, Host.Find("Left").transform.localPosition.x, 2);
		Assert.Equal(Vector3.zero, Host.Find("Center").transform.localPosition);
		Screen.width = 720;
		UICamera.ScreenResized();
		Assert.Equal(384f, Host.Find("Right").transform.localPosition.x, 2);
		// By now the wood has fallen below y -5, and the curve material's _FogDist is -30.
		Assert.True(((Transform)o["wood"]).position.y < -5f);
		Material curveMat = ((CurveMaterialUpdater)o["curve"]).Mats[0];
		Assert.Equal(-30f, curveMat.properties["_FogDist"]);

		((Dorvorio_GridSnapper)o["snapper"]).apply = true;
		((ChangeWidgetsDepth)o["depth"]).apply = true;
		// The blinking light's state is noted here and compared three frames later, after it has
		// toggled.
		bool lit = ((Transform)o["light"]).gameObject.activeSelf;
		Host.Step();
		// One frame of apply snaps Loose from (1.4, 2.6, -0.2) to the nearest whole numbers (1, 3,
		// 0) and sets the widget depth to 3. By the next frame the depth flag is cleared and the
		// depth is still 3.
		Assert.Equal(new Vector3(1, 3, 0), Host.Find("Loose").transform.position);
		Assert.Equal(3, ((UIWidget)o["widget"]).depth);
		Host.Step();
		Assert.False(((ChangeWidgetsDepth)o["depth"]).apply);
		Assert.Equal(3, ((UIWidget)o["widget"]).depth);
		Host.Step();
		Assert.NotEqual(lit, ((Transform)o["light"]).gameObject.activeSelf);

		G_TubeBar tubeBar = (G_TubeBar)o["tube"];
		// At a full ratio the tube widens to 600 within three seconds.
		tubeBar.Show();
		tubeBar.SetTubeWidthByRatio(1f);
		Host.Run(3f);
		Assert.Equal(600, tubeBar.tube.width);

		// Once the anchor master is destroyed, a resize no longer moves its targets.
		Object.Destroy((Component)o["master"]);
		Host.Step();
		Host.Find("Right").transform.localPosition = Vector3.zero;
		UICamera.ScreenResized();
		Assert.Equal(Vector3.zero, Host.Find("Right").transform.localPosition);
	}

	[Fact]
	public void C9_NextSceneKeepsWhatSurvivesLoadsAndNGUIOffInGameplay()
	{
		// The host knows two levels, and SceneBuilder creates a Built object for whichever level
		// is loaded.
		Host.Levels.AddRange(new[] { "Login", "Menu" });
		Host.SceneBuilder = level => Go("Built " + level);
		GameObject keeper = null;
		Host.BuildScene("Login", () =>
		{
			keeper = Go("Keeper");
			keeper.AddComponent<DontDestroyOnLoad>();
			Go("Temporary");
			Go("Loader").AddComponent<GoToNextScene>();
		});
		// One frame after GoToNextScene starts, Menu is loaded and the plain scene objects are
		// gone, while the DontDestroyOnLoad object survives.
		Host.Step();
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.NotNull(Host.Find("Built Menu"));
		Assert.Null(Host.Find("Temporary"));
		Assert.True(keeper);

		Directory.CreateDirectory(dataFolder);
		File.WriteAllText(Path.Combine(dataFolder, "bigdb.json"), "{\"LevelData\":{\"versioncheck\":{\"code\":\"1.0.1\"}}}");
		// The knight scene is started only after bigdb.json with its LevelData entry is in
		// dataFolder.
		Assert.True(Scenes.Start("knight"));
		Host.Run(3f);
		Camera ui = Host.Find("UI Camera").GetComponent<Camera>();
		// Test_DisableNGUI leaves the UI camera on in the menu and turns it off within 1.5 seconds
		// of pressing Play.
		Test_DisableNGUI disable = Go("Disable").AddComponent<Test_DisableNGUI>();
		disable.nguiCam = ui;
		disable.masterDirector = MasterDirector.Instance;
		Host.Step();
		Assert.True(ui.enabled);
		Assert.True(Scenes.Click("Play Button"));
		Host.Run(1.5f);
		Assert.False(ui.enabled);
	}
}
