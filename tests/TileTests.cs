/*
 * Plays the tile scene through simulated mouse drags and checks how spell tiles fill the rail,
 * merge, cast and snap back. Tiles read the active children of the Rail object in child order.
 * OnScreen turns a tile's position into screen pixels for the mouse. Drag holds the button down so
 * the test can check the mid-drag state before Drop lets go. The second test builds SkillNode
 * wrappers over copies of the Tile object and checks merge labels, stacks and magic IDs directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Ability = ALC_TestDirector.Ability;
using SkillNode = ALC_TestDirector.SkillNode;

/// <summary>T1: the spell tiles over the archery field.</summary>
public class TileTests : EngineTest
{
	/// <summary>
	/// Inactive children are left out, so a merged or cast tile drops out of the count while it
	/// still sits under Rail.
	/// </summary>
	static Transform[] Tiles() { return Host.Find("Rail").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray(); }

	/// <summary>Where a tile shows on the screen, through the tile camera.</summary>
	static Vector2 OnScreen(Transform tile, float dy = 0)
	{
		Vector3 w = tile.position;
		// Maps the tile's x and y, scaled by 1280/720 on x, onto a 1280 by 720 pixel screen; dy is
		// a pixel offset scaled by 2/768 before mapping. A tile at (0,0) maps to (640,360).
		return new Vector2((w.x / (1280f / 720f) + 1) / 2 * 1280, (w.y + dy * 2 / 768f + 1) / 2 * 720);
	}

	/// <summary>
	/// The button stays down on return, so Highlight and the info bar can be checked before Drop.
	/// </summary>
	static void Drag(Vector2 from, Vector2 to)
	{
		Host.MoveMouse(from.x, from.y);
		Host.MouseButton(0, true);
		Host.Step();
		Host.Step();
		Host.MoveMouse(to.x, to.y);
		Host.Step();
		Host.Step();
	}

	static void Drop()
	{
		Host.MouseButton(0, false);
		Host.Step();
		Host.Step();
	}

	static void AtSlot(int slot, Transform tile)
	{
		// Slot n sits at local x = -162 + 60n and y = -35.4, within 1 unit, so slot 0 is x -162
		// and slot 5 is x 138.
		Assert.True((tile.localPosition - new Vector3(-162 + 60 * slot, -35.4f, 0)).magnitude < 1f, tile.localPosition + " is not at slot " + slot);
	}

	static SkillNode Node(Transform tile) { return new SkillNode(tile); }

	[Fact]
	public void T1_TilesJoinTheRailThenMergeCastOrReturn()
	{
		Assert.True(Scenes.Start("tiles"));
		Host.Run(3f);
		// After 3 seconds two tiles have joined the rail, and after 10 more all six slots are
		// filled in order.
		Assert.Equal(2, Tiles().Length);
		Host.Run(10f);
		Transform[] tiles = Tiles();
		Assert.Equal(6, tiles.Length);
		for (int i = 0; i < 6; i++) AtSlot(i, tiles[i]);
		Host.Run(2f);
		// Two more seconds add no seventh tile.
		Assert.Equal(6, Tiles().Length);

		// Dropping tiles[1] 25 pixels below tiles[0]'s spot merges the two tiles.
		Drag(OnScreen(tiles[1]), OnScreen(tiles[0], -25));
		Assert.True(Host.Find("Highlight").activeSelf);
		Drop();
		Assert.Equal(5, Tiles().Length);
		Assert.False(tiles[0].gameObject.activeSelf);
		// The merged tile keeps tiles[1], shows two letters and a colour of half yellow and half
		// red; tiles[0] is hidden.
		Assert.Equal(2, tiles[1].GetComponentInChildren<UILabel>().text.Length);
		Assert.Equal(Color.yellow * 0.5f + Color.red * 0.5f, tiles[1].GetComponentInChildren<UILabel>().transform.GetChild(0).GetComponent<UIWidget>().color);
		Assert.Contains(AudioSource.PlayedAtPoint, c => c.name == "Merge");
		Host.Run(1.5f);
		// Once the rail closes up, the survivor slides into slot 0.
		AtSlot(0, tiles[1]);

		Transform caster = Tiles()[2];
		Drag(OnScreen(caster), new Vector2(OnScreen(caster).x, 600));
		// The first letter of the label, found in "ABC", indexes Scenes.SpellNames for the name
		// the info bar should show.
		int id = "ABC".IndexOf(caster.GetComponentInChildren<UILabel>().text[0]);
		Host.Run(1f);
		Assert.Equal(Scenes.SpellNames[id], Host.Find("Spell Name").GetComponent<UILabel>().text);
		Assert.Equal(Host.Find("Info Shown").transform.localPosition, Host.Find("Info Bar Panel").transform.localPosition);
		Drop();
		Assert.False(caster.gameObject.activeSelf);
		Assert.Single(Host.AllActive(), o => o.name == "Magic Bullet(Clone)");
		Host.Run(2f);
		// Two seconds after the cast the same tile is active again and Rail still holds six
		// children.
		Assert.True(caster.gameObject.activeSelf);
		Assert.Equal(6, Host.Find("Rail").transform.childCount);

		Transform wanderer = Tiles()[3];
		Vector3 slot = wanderer.localPosition;
		Drag(OnScreen(wanderer), new Vector2(OnScreen(wanderer).x + 300, 100));
		Drop();
		Host.Run(2f);
		// A tile dropped away from the rail and other tiles goes back to the slot it left.
		Assert.True((wanderer.localPosition - slot).magnitude < 1f);
		Assert.True(wanderer.gameObject.activeSelf);
	}

	[Fact]
	public void T1_MagicIDsAndMergeRules()
	{
		Assert.True(Scenes.Start("tiles"));
		Transform[] made = Enumerable.Range(0, 4).Select(i => ((GameObject)Object.Instantiate(Host.Find("Tile"))).transform).ToArray();
		SkillNode fire = Node(made[0]), frost = Node(made[1]), bolt = Node(made[2]), fire2 = Node(made[3]);
		fire.SetMainAbility(Ability.FIRE);
		frost.SetMainAbility(Ability.BLIZZARD);
		bolt.SetMainAbility(Ability.LIGHTNING);
		fire2.SetMainAbility(Ability.FIRE);
		// Fire, blizzard and lightning give magic IDs 0, 1 and 2.
		Assert.Equal(new[] { 0, 1, 2 }, new[] { fire.GetMagicID(), frost.GetMagicID(), bolt.GetMagicID() });
		Assert.True(frost.IsSkillCanCombine(fire));

		frost.AddAbilityStack(fire);
		frost.IncreaseLevel();
		// Merging fire into frost makes the label "BA" and the ID 4.
		Assert.Equal("BA", frost.label.text);
		Assert.Equal(4, frost.GetMagicID());
		fire2.AddAbilityStack(fire);
		fire2.IncreaseLevel();
		Assert.Equal("A", fire2.label.text);
		// The same ability merged twice stacks into one entry of amount 2, so the label stays "A"
		// and the ID is 3.
		Assert.Equal(2, fire2.abilityStackList[0].amount);
		Assert.Equal(3, fire2.GetMagicID());
		Assert.False(frost.IsSkillCanCombine(bolt));

		bolt.SetLevel(2);
		frost.AddAbilityStack(bolt);
		frost.IncreaseLevel();
		// Adding a level-2 lightning tile brings frost to max level with ID 13, and a tile cannot
		// then combine with itself.
		Assert.True(frost.IsLevelMax);
		Assert.Equal(13, frost.GetMagicID());
		Assert.False(frost.IsSkillCanCombine(frost));
	}
}
