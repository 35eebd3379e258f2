/*
 * Drives the archery scene through the test host. Start loads it, steps one frame and returns
 * ACH_SimpleBow.Instance, which the tests aim through its dummyLocator and fire through NGUI
 * buttons named after each FireMode. Monsters are found as active objects carrying
 * ACH_MonsterSensor, and Live picks root objects by name prefix so that spawned totems and bolts
 * can be counted. The checks read the score and health labels, the camera position and the sounds
 * played.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Mode = ACH_SimpleBow.FireMode;

/// <summary>R1: the archery prototype from its scene's start.</summary>
public class ArcheryTests : EngineTest
{
	ACH_SimpleBow Start()
	{
		Assert.True(Scenes.Start("archery"));
		Host.Step();
		return ACH_SimpleBow.Instance;
	}

	static string Text(string name) { return Host.Find(name).GetComponent<UILabel>().text; }
	/// <summary>
	/// Only root objects count, so child objects whose names share the prefix are left out.
	/// </summary>
	static GameObject[] Live(string prefix) { return Host.AllActive().Where(o => o.name.StartsWith(prefix) && o.transform.parent == null).ToArray(); }
	static GameObject[] Monsters() { return Host.AllActive().Where(o => o.GetComponent<ACH_MonsterSensor>() != null).ToArray(); }

	static GameObject WaitForMonster()
	{
		// Steps up to 150 frames; if no monster has appeared by then, First throws and the test
		// fails.
		for (int i = 0; i < 150 && Monsters().Length == 0; i++) Host.Step();
		return Monsters().First();
	}

	[Fact]
	public void R1_TheBowAimsFiresReloadsAndScores()
	{
		ACH_SimpleBow bow = Start();
		Host.Run(5.5f);
		Assert.Equal(Host.Find("CCTV Field").transform.position, Host.Find("Main Camera").transform.position);

		Vector3 aim = bow.dummyLocator.localPosition;
		// While the button is held, dragging the mouse 100 pixels right moves the aim point right.
		Host.MoveMouse(200, 300);
		Host.MouseButton(0, true);
		Host.Step();
		Host.MoveMouse(300, 300);
		Host.Step();
		Assert.True(bow.dummyLocator.localPosition.x > aim.x);
		Host.MouseButton(0, false);
		Host.Step();
		// A second press, starting at x 900 and dragged 200 pixels, must not move the aim. The
		// final offset counts only the first 100 pixels, scaled by 50 / 1280 to about 3.906 units.
		Host.MoveMouse(900, 300);
		Host.MouseButton(0, true);
		Host.Step();
		Host.MoveMouse(1100, 300);
		Host.Step();
		Host.MouseButton(0, false);
		Host.Step();
		Assert.Equal(aim.x + 100 * 50f / 1280, bow.dummyLocator.localPosition.x, 3);

		GameObject monster = WaitForMonster();
		// Flight time is the distance divided by fireSpeed. The aim point is put 0.9 × flight
		// units from the monster toward -z; for example, 10 units at speed 20 give 0.5 seconds and
		// a 0.45-unit offset.
		float flight = Vector3.Distance(bow.spawnLocator.position, monster.transform.position) / bow.fireSpeed;
		bow.dummyLocator.position = monster.transform.position - Vector3.forward * 0.9f * flight;
		// SINGLE fires at once: its button grows to 0.82 scale while NONE stays at 0.64. The Fire
		// button is hidden and the reload label shown, so Fire cannot be clicked.
		Assert.True(Scenes.Click("SINGLE Button"));
		Assert.Equal(Vector3.one * 0.82f, Host.Find("SINGLE Button").transform.localScale);
		Assert.Equal(Vector3.one * 0.64f, Host.Find("NONE Button").transform.localScale);
		Assert.False(Host.Find("Fire Button").activeSelf);
		Assert.True(Host.Find("Reload Label").GetComponent<UILabel>().enabled);
		Assert.False(Scenes.Click("Fire Button"));
		// The arrow destroys the monster within its flight time plus 0.2 seconds and scores 1.
		// About 3.3 seconds after the shot the Fire button returns, and firing it plays an
		// Explosion sound within three seconds.
		Host.Run(flight + 0.2f);
		Assert.False(monster);
		Assert.Equal("Score : 1", Text("Score Label"));
		Host.Run(3.1f - flight);
		Assert.True(Host.Find("Fire Button").activeSelf);
		Assert.False(Host.Find("Reload Label").GetComponent<UILabel>().enabled);
		Assert.True(Scenes.Click("Fire Button"));
		Host.Run(3f);
		Assert.Contains(AudioSource.PlayedAtPoint, c => c.name == "Explosion");
	}

	[Theory]
	[InlineData(Mode.MULTI_MISSILE, "Arrow", 10, 5f)]
	[InlineData(Mode.LINEAR_MISSILE, "Arrow", 20, 5f)]
	[InlineData(Mode.JERICHO, "Fire Totem Missile", 9, 20f)]
	public void R1_MissileModesFireTheirVolleys(Mode mode, string piece, int count, float speed)
	{
		Start();
		// After 1.2 seconds, each mode's volley has 10, 20 or 9 clones of its prefab.
		Assert.True(Scenes.Click(mode + " Button"));
		Host.Run(1.2f);
		GameObject[] pieces = Host.AllActive().Where(o => o.name.StartsWith(piece + "(Clone)")).ToArray();
		Assert.Equal(count, pieces.Length);
		Vector3 from = pieces[0].transform.position;
		Host.Run(0.1f);
		// The first piece's movement over 0.1 seconds, measured on the x-z plane, is compared with
		// speed × 0.1 within 0.05: 0.5 units for arrows and 2 units for Jericho pieces.
		Vector3 step = pieces[0].transform.position - from;
		Near(speed * 0.1f, new Vector2(step.x, step.z).magnitude, 0.05f);
		Host.Run(2f);
		Assert.True(Scenes.Click("Fire Button"));
	}

	[Theory]
	[InlineData(Mode.FIRE_TOTEM_MISSILE, "Fire Totem", 2.5f)]
	[InlineData(Mode.ICE_TOTEM_MISSILE, "Ice Totem", 2.5f)]
	[InlineData(Mode.THUNDER_BOLT, "Lightning", 0.2f)]
	public void R1_TotemMissilesPlaceTotemsAndTheThunderboltStrikes(Mode mode, string placed, float seconds)
	{
		ACH_SimpleBow bow = Start();
		Assert.True(Scenes.Click(mode + " Button"));
		Host.Run(seconds);
		// Exactly one root clone of the totem or lightning must exist, and its z matches the bow's
		// targetLocator to zero decimal places.
		GameObject totem = Live(placed + "(Clone)").Single();
		Assert.Equal(bow.targetLocator.position.z, totem.transform.position.z, 0);
	}

	[Fact]
	public void R1_MonstersPastTheLineCostHealthAndShakeTheCamera()
	{
		ACH_SimpleBow bow = Start();
		Host.Run(2.5f);
		GameObject monster = WaitForMonster();
		// At z 20.2 a monster is past the line. Within half a second it is gone, health reads 95
		// and the camera is shaken off the CCTV Field spot; it returns within three seconds.
		monster.transform.position = new Vector3(monster.transform.position.x, 0, 20.2f);
		Host.Run(0.5f);
		Assert.False(monster);
		Assert.Equal("Health : 95", Text("Health Label"));
		Assert.NotEqual(Host.Find("CCTV Field").transform.position, Host.Find("Main Camera").transform.position);
		Host.Run(3f);
		Assert.Equal(Host.Find("CCTV Field").transform.position, Host.Find("Main Camera").transform.position);
		// Twenty more DecreaseHealth calls must leave the label at 0.
		for (int i = 0; i < 20; i++) bow.DecreaseHealth();
		Assert.Equal("Health : 0", Text("Health Label"));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void R1_FireTotemsBurnAndIceTotemsFreezeTheMonstersThatReachThem(int id)
	{
		Start();
		GameObject monster = WaitForMonster();
		// A totem is placed 2.5 units toward -z from the monster, which reaches it within 1.5
		// seconds. Id 0 destroys the monster and scores 1, while id 1 freezes it.
		ACH_TotemGenerator.Instance.Generate(id, monster.transform.position - Vector3.forward * 2.5f);
		Host.Run(1.5f);
		if (id == 0)
		{
			Assert.False(monster);
			Assert.Equal("Score : 1", Text("Score Label"));
			return;
		}
		ACH_MonsterSensor sensor = monster.GetComponent<ACH_MonsterSensor>();
		// A frozen monster has isFrost set, the Frost material and its animator off, and it does
		// not move for a full second.
		Assert.True(sensor.isFrost);
		Assert.Equal("Frost", monster.GetComponent<Renderer>().material.name);
		Assert.False(monster.GetComponent<Animator>().enabled);
		float z = monster.transform.position.z;
		Host.Run(1f);
		Assert.Equal(z, monster.transform.position.z);
	}
}
