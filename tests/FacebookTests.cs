/*
 * Checks Facebook login, the friends leaderboard, sharing a score and the Facebook module's
 * window, all against a seeded profile file and a seeded bigdb.json. SeedFriends gives the player
 * three friends, and the database holds best scores for the player and two of those friends. This
 * lets the tests check the order of the board and how a friend with no record is handled.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using State = KnightGameplay00.GameState;
using Chapter = MasterDirector.Chapter;

/// <summary>K5, K12 and K14: Facebook login and leaderboard, sharing, and the Facebook module.</summary>
public class FacebookTests : KnightTest
{
	/// <summary>
	/// The createat value shared by every seeded player record.
	/// </summary>
	const string Date = "{\"$date\":\"2026-01-01T00:00:00\"}";

	void SeedFriends()
	{
		Seed("facebook-profile.json", "{\"id\":\"1001\",\"name\":\"Arthur\",\"friends\":[{\"id\":\"1002\",\"name\":\"Lancelot\"},{\"id\":\"1003\",\"name\":\"Gawain\"},{\"id\":\"1004\",\"name\":\"Percival\"}]}");
		// The fourth friend has no player record, so login has to create one, which K5 checks in
		// the file.
		Seed("bigdb.json", "{\"LevelData\":{\"versioncheck\":{\"code\":\"1.0.1\"}},\"MyPlayer\":{" +
			"\"1001\":{\"createat\":" + Date + ",\"bestscore\":50},\"1002\":{\"createat\":" + Date + ",\"bestscore\":120},\"1003\":{\"createat\":" + Date + ",\"bestscore\":30}}}");
	}

	string[] Board()
	{
		// Reads up to six cells and skips inactive rows, so the array length is the number of
		// players shown.
		return Enumerable.Range(0, 6).Where(i => Active("Cell " + i + " Row")).Select(i => Text("Cell " + i + " Name") + " " + Text("Cell " + i + " Score")).ToArray();
	}

	[Fact]
	public void K5_LoginShowsTheProfileAndTheFriendsLeaderboardSortedByBest()
	{
		SeedFriends();
		StartToLobby();
		// Before login, the leaderboard button accepts no click.
		Assert.False(Scenes.Click("Leaderboard Button"));
		Click("Facebook Login Button");
		Assert.Equal("Retrieving Data . . .", Text("Network Label"));
		Host.Run(1f);
		Assert.False(Active("Network Notice"));
		Assert.False(Active("Facebook Login Button"));
		Assert.Equal("Arthur", Text("Profile Name"));
		Assert.Equal("1001 picture", Obj("Profile Picture").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal(50, ScoreManager.instance.GetBestScore(0));
		Click("Leaderboard Button");
		// Rows are sorted by best score, highest first; the friend with no record shows 0.
		Assert.Equal(new[] { "Lancelot 120", "Arthur 50", "Gawain 30", "Percival 0" }, Board());
		Assert.Equal("1002 picture", Obj("Cell 0 Picture").GetComponent<UITexture>().mainTexture.name);
		Assert.Contains("\"1004\"", File.ReadAllText(Path.Combine(dataFolder, "bigdb.json")));

		// A second boot restores the profile without another login click.
		StartToLobby();
		Host.Run(2f);
		Assert.Equal("Arthur", Text("Profile Name"));
		Assert.True(Obj("Profile").activeSelf);
	}

	[Fact]
	public void K5_WithoutASignedInUserTheLoginFailsAndTheLobbyStays()
	{
		// With only the version seeded there is no profile file, so login fails and the
		// leaderboard collider stays off.
		SeedVersion();
		StartToLobby();
		Click("Facebook Login Button");
		Host.Run(1f);
		Assert.True(Active("Facebook Login Button"));
		Assert.False(Obj("Profile").activeSelf);
		Assert.False(FB.IsLoggedIn);
		Assert.False(Obj("Leaderboard Button").GetComponent<BoxCollider>().enabled);

		// Logging out after a successful login clears the friends' pictures.
		SeedFriends();
		Click("Facebook Login Button");
		WaitFor(() => JalnovexFacebookAPI.Instance.friendDataList.Count > 0, 1f, "friend list");
		FacebookModule.Instance.LogoutFB();
		Host.Run(1f);
		Assert.False(Active("Network Notice"));
		Assert.Null(JalnovexFacebookAPI.Instance.friendDataList[0].profilePicture);
	}

	[Fact]
	public void K12_ShareLogsInFirstThenPostsTheBestScore()
	{
		SeedFriends();
		// A 2-point run's best is posted to the feed. The first share also logs in, and it plays
		// the success sound.
		PlayUntil(State.Playing);
		Press(KeyCode.A);
		Press(KeyCode.Q);
		Host.Run(3.5f);
		Assert.Equal(Chapter.RESULT, MasterDirector.Instance.chapter);
		AudioSource.PlayedAtPoint.Clear();
		Click("Share Button");
		Host.Run(1.5f);
		Assert.Contains(Debug.Lines, l => l.StartsWith("FB.Feed") && l.Contains("Beat my 2 high score") && l.Contains("Arthur reached a score of 2"));
		Assert.Contains(AudioSource.PlayedAtPoint, c => c.name == "SFX SUCCESS");
		Assert.Equal("Arthur", Text("Profile Name"));

		// Once logged in, a second share posts exactly one more feed.
		Debug.Lines.Clear();
		Click("Share Button");
		Host.Run(0.5f);
		Assert.Single(Debug.Lines, l => l.StartsWith("FB.Feed"));
	}

	[Fact]
	public void K14_TheModuleWindowRequestsProfileAndFriendsAndInvites()
	{
		SeedFriends();
		StartToLobby();
		FacebookModule module = FacebookModule.Instance;
		// The module window is drawn from the lobby on. Its Login button logs in and draws the
		// names and pictures.
		Assert.Contains(Host.Drawn, c => c.Text == "Req FriendList");
		Host.ClickGUI("Login");
		Host.Run(1f);
		Assert.True(FB.IsLoggedIn);
		Assert.Contains(Host.Drawn, c => c.Kind == "Label" && c.Text == "Arthur");
		Assert.Contains(Host.Drawn, c => c.Kind == "Label" && c.Text == "Percival");
		Assert.Contains(Host.Drawn, c => c.Kind == "Texture" && c.Text == "1003 picture");
		// Each request is clicked in turn, and the friend list still holds exactly three entries.
		foreach (string request in new[] { "Req Profile", "Req Pic", "Req FriendList", "Req Friend ProfilePic" })
		{
			Host.ClickGUI(request);
			Host.Run(0.5f);
		}
		Assert.Equal(3, JalnovexFacebookAPI.Instance.friendDataList.Count);
		module.CallAppInviteRequest();
		Host.Run(0.2f);
		Assert.Contains(Debug.Lines, l => l.EndsWith("Send invite to 3 friend(s)."));
		module.LogoutFB();
		Assert.False(FB.IsLoggedIn);
	}
}
