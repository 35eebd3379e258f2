// Stand-in for the Facebook SDK for Unity (a sign-in service, plain stand-in). Login succeeds when the
// data folder holds facebook-profile.json, the signed-in user's profile:
//   { "id": "1001", "name": "Arthur", "friends": [ { "id": "1002", "name": "Lancelot" } ] }
// and otherwise answers with an error; a login lasts (facebook-session in the data folder) until Logout.
// FB.API answers "/me", "/me/friends" and pictures ("/{id}/picture", blank placeholder textures) from that
// file; Feed and AppRequest answer with a post id / the invited friends and print what was sent. Every answer
// comes on the next frame, as the SDK's do.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);
	public delegate void InitDelegate();
	public enum HttpMethod { GET, POST }
}

namespace Facebook.MiniJSON
{
	/// <summary>Parses JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool and null, through System.Text.Json.</summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			try { return Convert(JsonNode.Parse(json)); }
			catch (JsonException) { return null; }
		}

		public static string Serialize(object obj) { return JsonSerializer.Serialize(obj); }

		static object Convert(JsonNode node)
		{
			switch (node)
			{
				case null: return null;
				case JsonObject o: return o.ToDictionary(p => p.Key, p => Convert(p.Value));
				case JsonArray a: return a.Select(Convert).ToList();
			}
			JsonElement e = node.GetValue<JsonElement>();
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
				default: return null;
			}
		}
	}
}

public class FBResult : System.IDisposable
{
	public string Error { get; private set; }
	public string Text { get; private set; }
	public Texture2D Texture { get; private set; }
	internal FBResult(string text, string error = null, Texture2D texture = null) { Text = text; Error = error; Texture = texture; }
	public void Dispose() { }
}

public sealed class FB
{
	static bool initialized;
	static string DataFile(string name) { return Path.Combine(Application.persistentDataPath, name); }
	static JsonObject Profile
	{
		get { return File.Exists(DataFile("facebook-profile.json")) ? JsonNode.Parse(File.ReadAllText(DataFile("facebook-profile.json"))) as JsonObject : null; }
	}

	public static bool IsLoggedIn { get { return initialized && File.Exists(DataFile("facebook-session")) && Profile != null; } }

	public static void Init(Facebook.InitDelegate onInitComplete)
	{
		Host.NextFrame(() => { initialized = true; onInitComplete?.Invoke(); });
	}

	/// <summary>
	/// The scope is ignored, so no permissions are asked for, where the SDK's login asks the user
	/// to grant them.
	/// </summary>
	public static void Login(string scope, Facebook.FacebookDelegate callback) { Host.NextFrame(() => Answer(callback, LoginNow)); }

	static void Answer(Facebook.FacebookDelegate callback, System.Func<FBResult> answer)
	{
		FBResult result = answer();
		callback?.Invoke(result);
	}

	static FBResult LoginNow()
	{
		JsonObject profile = Profile;
		if (profile == null) return new FBResult(null, "Login failed: no signed-in user");
		File.WriteAllText(DataFile("facebook-session"), (string)profile["id"]);
		// The access token is the fixed text "standin", not a token issued for the user as the SDK
		// gives.
		return new FBResult(new JsonObject { ["user_id"] = (string)profile["id"], ["access_token"] = "standin" }.ToJsonString());
	}

	public static void Logout() { File.Delete(DataFile("facebook-session")); }

	/// <summary>
	/// The HTTP method is ignored, so a POST is answered like a GET, where the Graph API would
	/// write on POST.
	/// </summary>
	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback) { Host.NextFrame(() => Answer(callback, () => Query(query))); }

	static FBResult Query(string query)
	{
		JsonObject profile = IsLoggedIn ? Profile : null;
		string path = query.Split('?')[0].TrimEnd('/');
		FBResult result;
		if (profile == null) result = new FBResult(null, "Not logged in");
		else if (path == "/me") result = new FBResult(new JsonObject { ["id"] = (string)profile["id"], ["name"] = (string)profile["name"] }.ToJsonString());
		else if (path == "/me/friends") result = new FBResult(new JsonObject { ["data"] = (profile["friends"] ?? new JsonArray()).DeepClone() }.ToJsonString());
		else if (path.EndsWith("/picture")) result = new FBResult("", null, new Texture2D(128, 128) { name = path.Split('/')[1] + " picture" });
		else result = new FBResult(null, "Unknown query " + query);
		return result;
	}

	/// <summary>
	/// Only the link, its name and caption are logged; the other arguments are ignored and nothing
	/// is posted, where the SDK shows the feed dialog.
	/// </summary>
	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, Facebook.FacebookDelegate callback = null)
	{
		Host.NextFrame(() => Answer(callback, () =>
		{
			if (!IsLoggedIn) return new FBResult(null, "Not logged in");
			Debug.Log("FB.Feed " + link + " | " + linkName + " | " + linkCaption);
			return new FBResult(new JsonObject { ["id"] = (string)Profile["id"] + "_" + System.DateTime.Now.Ticks }.ToJsonString());
		}));
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
	{
		Host.NextFrame(() => Answer(callback, () => Request(message, to, excludeIds, maxRecipients)));
	}

	static FBResult Request(string message, string[] to, string[] excludeIds, int? maxRecipients)
	{
		if (!IsLoggedIn) return new FBResult(null, "Not logged in");
		IEnumerable<string> ids = to ?? (Profile["friends"] as JsonArray ?? new JsonArray()).Select(f => (string)f["id"]);
		ids = ids.Where(id => excludeIds == null || !excludeIds.Contains(id));
		if (maxRecipients.HasValue) ids = ids.Take(maxRecipients.Value);
		JsonArray sent = new JsonArray(ids.Select(id => (JsonNode)id).ToArray());
		Debug.Log("FB.AppRequest \"" + message + "\" to " + sent.ToJsonString());
		return new FBResult(new JsonObject { ["request"] = System.DateTime.Now.Ticks.ToString(), ["to"] = sent }.ToJsonString());
	}

	internal static void Reset() { initialized = false; }
}
