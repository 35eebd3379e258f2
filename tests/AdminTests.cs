/*
 * Seeds the game database file with two players and one quest, starts the admin scene, then drives
 * it by clicking and typing into the drawn GUI through Host. Each test checks both the drawn
 * labels and the JSON file on disk. SeedAndStart has to come before any clicks. Each Gui click is
 * followed by Host.Run so that the scene's fetch and save work finishes before the asserts run.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>A1-A2: the admin screen over the game database, from the admin scene's start.</summary>
public class AdminTests : EngineTest
{
	/// <summary>
	/// Both seeded players carry this as their lastlogin value, in the shape of an object with a
	/// $date key.
	/// </summary>
	const string Date = "{\"$date\":\"2026-01-01T00:00:00\"}";

	void SeedAndStart()
	{
		Directory.CreateDirectory(dataFolder);
		// The MyAdmin uid tables map ids to names and hold a lastid of 2 for players and 1 for
		// quests, so the next player created gets uid 3 and the next quest gets uid 2.
		File.WriteAllText(Path.Combine(dataFolder, "bigdb.json"), "{" +
			"\"MyAdmin\":{\"playeruid\":{\"lastid\":2,\"1\":\"alice\",\"2\":\"bob\"},\"questuid\":{\"lastid\":1,\"1\":\"dragon\"}}," +
			"\"MyPlayer\":{\"alice\":{\"uid\":1,\"username\":\"alice\",\"password\":\"pw\",\"studentid\":11,\"roomid\":2,\"schoolid\":3,\"avatardata\":\"\",\"loginbonus\":0,\"lastlogin\":" + Date + "}," +
			"\"bob\":{\"uid\":2,\"username\":\"bob\",\"password\":\"pw2\",\"studentid\":12,\"roomid\":2,\"schoolid\":3,\"avatardata\":\"\",\"loginbonus\":0,\"lastlogin\":" + Date + "}}," +
			"\"MyQuest\":{\"dragon\":{\"uid\":1,\"name\":\"dragon\",\"data\":\"slay it\"}}}");
		Assert.True(Scenes.Start("admin"));
		Host.Run(0.2f);
	}

	/// <summary>
	/// Reads the file again on every call so that asserts see the game's latest save; a missing
	/// table or key gives null through the ?. step.
	/// </summary>
	JsonNode Db(string table, string key) { return JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "bigdb.json")))[table]?[key]; }
	static bool Shows(string text) { return Host.Drawn.Any(c => c.Text == text); }
	static void Gui(string text) { Host.ClickGUI(text); Host.Run(0.2f); }
	/// <summary>
	/// Writes into the GUI text field with that index, then advances a single frame.
	/// </summary>
	static void Type(int field, string text) { Host.TypeGUI(field, text); Host.Step(); }
	/// <summary>
	/// Takes the Label entries drawn right after the Log Message label and stops at the first entry
	/// of another kind, so Log()[0] is the top line shown under it.
	/// </summary>
	static string[] Log() { return Host.Drawn.SkipWhile(c => c.Text != "Log Message").Skip(1).TakeWhile(c => c.Kind == "Label").Select(c => c.Text).ToArray(); }

	static bool LogsIn(string username, string password)
	{
		bool answer = false;
		// The answer stays false unless the login callback runs and passes true during the run
		// that follows.
		Host.Find("TestPlayerIO").GetComponent<TestPlayerIO>().VerifyLoginPlayer(username, password, ok => answer = ok);
		Host.Run(0.2f);
		return answer;
	}

	[Fact]
	public void A1_ConnectsFetchesAndListsPlayersAndQuests()
	{
		SeedAndStart();
		Assert.True(new[] { "Menu", "List", "Data", "Log Message" }.All(Shows));
		Host.ClickGUI("Fetch Player Data");
		// Two single frames catch the in-progress label before the fetch has finished; the later
		// Run lets it complete.
		Host.Step();
		Host.Step();
		Assert.True(Shows("Retriving data..."));
		Host.Run(0.3f);
		Assert.True(Shows("[1] alice") && Shows("[2] bob"));
		Assert.True(Shows("Username : alice") && Shows("Student ID : 11"));
		Gui("[2] bob");
		Assert.True(Shows("Student ID : 12"));
		Gui("Quest");
		Gui("Fetch Quest Data");
		Assert.True(Shows("[1] dragon") && Shows("data : slay it"));
		Assert.Equal("Finish RecursiveFetchQuest", Log()[0]);
		Gui("Player");
		Assert.True(Shows("[1] alice"));
	}

	[Fact]
	public void A1_AFetchWithoutTheUidRecordsLogsAndOffersFetchAgain()
	{
		// No database is seeded here, so both fetches find no uid record and log an error instead
		// of listing anything.
		Assert.True(Scenes.Start("admin"));
		Gui("Fetch Player Data");
		Assert.Equal("FetchPlayerList Error : playeruid is null", Log()[0]);
		Assert.True(Shows("Fetch Player Data"));
		Gui("Quest");
		Gui("Fetch Quest Data");
		Assert.Equal("FetchQuestList Error : questuid is null", Log()[0]);
		Assert.True(Shows("Fetch Quest Data"));
	}

	[Fact]
	public void A2_AddsEditsAndDeletesPlayersAndRefusesATakenName()
	{
		SeedAndStart();
		Gui("Fetch Player Data");
		Gui("Add User");
		Type(0, "carol");
		Type(1, "secret");
		Type(2, "42");
		Type(3, "x7");
		Gui("Create");
		Assert.True(Shows("[3] carol"));
		// The new uid is 3 because the seeded lastid of 2 plus 1 gives 3, and lastid is raised to
		// match; the room id, which was never typed, is stored as 0.
		Assert.Equal(3, (int)Db("MyPlayer", "carol")["uid"]);
		Assert.Equal(42, (int)Db("MyPlayer", "carol")["studentid"]);
		Assert.Equal(0, (int)Db("MyPlayer", "carol")["roomid"]);
		Assert.Equal("carol", (string)Db("MyAdmin", "playeruid")["3"]);
		Assert.Equal(3, (int)Db("MyAdmin", "playeruid")["lastid"]);
		// The password is not stored as typed, yet a login with the same text succeeds and one
		// differing only in case fails.
		Assert.NotEqual("secret", (string)Db("MyPlayer", "carol")["password"]);
		Assert.True(LogsIn("carol", "secret"));
		Assert.False(LogsIn("carol", "Secret"));

		Gui("Add User");
		Type(0, "bob");
		Gui("Create");
		Assert.Equal("Username is already taken. Please use another name.", Log()[0]);

		Gui("Cancel");
		Gui("[1] alice");
		Gui("Edit");
		Type(0, "newpw");
		Gui("Apply");
		Assert.True(LogsIn("alice", "newpw"));
		Assert.False(Shows("Password : newpw"));
		Gui("Edit");
		Type(1, "99");
		Gui("Apply");
		Assert.True(LogsIn("alice", "newpw"));
		Gui("Delete");
		Assert.Null(Db("MyPlayer", "alice"));
		// Deleting a player blanks its uid entry instead of removing it, and lastid stays at 3,
		// which is why alice comes back with uid 4.
		Assert.Equal("", (string)Db("MyAdmin", "playeruid")["1"]);
		Assert.False(Shows("[1] alice"));
		Assert.Equal("User alice deleted.", Log()[0]);
		Assert.False(LogsIn("alice", "newpw"));

		// The bracketed number is the position in the list, not the uid: after alice is deleted,
		// carol (uid 3) is listed second.
		Gui("[2] carol");
		Gui("Add User");
		Type(0, "alice");
		Gui("Create");
		Assert.Equal(4, (int)Db("MyPlayer", "alice")["uid"]);

		Gui("Back");
		// Back leaves the admin screen for the Login scene.
		Assert.Equal("Login", Application.loadedLevelName);
	}

	[Fact]
	public void A2_AddsEditsAndDeletesQuestsAndRefusesATakenID()
	{
		SeedAndStart();
		Gui("Quest");
		Gui("Fetch Quest Data");
		Gui("Add Quest");
		Type(0, "dragon");
		Gui("Create");
		// The form stays open after the refusal, so the next typing goes into the same fields.
		Assert.Equal("Quest ID is already taken. Please use another ID", Log()[0]);
		Type(0, "goblin");
		Type(1, "ten of them");
		Gui("Create");
		Assert.Equal(2, (int)Db("MyQuest", "goblin")["uid"]);
		Assert.Equal("goblin", (string)Db("MyAdmin", "questuid")["2"]);
		Gui("[1] dragon");
		Gui("Edit");
		Type(0, "slay it twice");
		Gui("Apply");
		Assert.Equal("slay it twice", (string)Db("MyQuest", "dragon")["data"]);
		Gui("Delete");
		Assert.Null(Db("MyQuest", "dragon"));
		Assert.Equal("", (string)Db("MyAdmin", "questuid")["1"]);
		Gui("[1] goblin");
		Gui("Add Quest");
		Type(0, "dragon");
		Gui("Create");
		// The uid is 3 because the deleted dragon's uid 1 is never reused and lastid already
		// stands at 2 after goblin.
		Assert.Equal(3, (int)Db("MyQuest", "dragon")["uid"]);
	}
}
