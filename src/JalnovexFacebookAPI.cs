/*
 * The project's wrapper over the Facebook SDK. Each call goes to FB, fills the fields from the
 * answer (parsed with Facebook.MiniJSON.Json, as FacebookModule does) and reports success or
 * failure to its callback. Instance is the wrapper that woke last, or one made on its own
 * GameObject when none has.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class JalnovexFacebookAPI : MonoBehaviour {
	public struct FriendData {
		public string profileId;
		public string profileName;
		public Texture2D profilePicture;
		public int[] dataArray;
	}

	public delegate void ActionCallback();
	public delegate void ResultCallback(bool isSuccess);

	private static JalnovexFacebookAPI mInstance;
	public static JalnovexFacebookAPI Instance {
		get {
			if(mInstance == null) {
				mInstance = new GameObject("JalnovexFacebookAPI").AddComponent<JalnovexFacebookAPI>();
			}
			return mInstance;
		}
	}

	public string userProfileID;
	public string userProfileName;
	public Texture2D userProfilePicture;
	public Texture2D friendProfilePicture;
	public List<FriendData> friendDataList = new List<FriendData>();

	void Awake() {
		mInstance = this;
	}

	public void Init(ActionCallback callback) {
		// The wrapper accepts a null callback and then only waits for FB.Init.
		FB.Init(() => {
			if(callback != null)
				callback();
		});
	}

	public void Login(ResultCallback callback) {
		// The permissions go as one comma-separated string. Success needs both no error and
		// FB.IsLoggedIn, so a login that ends without an error but also without a session reports
		// false.
		FB.Login("public_profile,user_friends,publish_actions", (result) => {
			Report(callback, string.IsNullOrEmpty(result.Error) && FB.IsLoggedIn);
		});
	}

	public void Logout() {
		FB.Logout();
	}

	public void GetBasicUserProfile(ResultCallback callback) {
		FB.API("/me?fields=id,name", Facebook.HttpMethod.GET, (result) => {
			// Parse gives null on an error, or when the JSON's top level is not an object. The
			// profile fields change only when it succeeds, and a value that is not a string is
			// stored as null.
			Dictionary<string, object> dict = Parse(result);
			if(dict != null) {
				userProfileID = dict["id"] as string;
				userProfileName = dict["name"] as string;
			}
			Report(callback, dict != null);
		});
	}

	public void GetUserFriendList(ResultCallback callback) {
		FB.API("/me/friends?fields=id,name", Facebook.HttpMethod.GET, (result) => {
			Dictionary<string, object> dict = Parse(result);
			if(dict != null) {
				// The list is cleared only after a successful parse, so a failed request keeps the
				// previous friends. Each rebuilt entry fills only the id and name, and leaves
				// profilePicture and dataArray at their defaults.
				friendDataList.Clear();
				foreach(object item in (List<object>)dict["data"]) {
					Dictionary<string, object> friend = (Dictionary<string, object>)item;
					FriendData data = new FriendData();
					data.profileId = friend["id"] as string;
					data.profileName = friend["name"] as string;
					friendDataList.Add(data);
				}
			}
			Report(callback, dict != null);
		});
	}

	public void GetPictureProfile(ResultCallback callback) {
		// This overload builds its request from userProfileID, so GetBasicUserProfile has to have
		// succeeded before it is called.
		RequestPicture(userProfileID, (texture) => { userProfilePicture = texture; }, callback);
	}

	public void GetPictureProfile(string id, ResultCallback callback) {
		// Every friend's picture goes into the single friendProfilePicture field, so each call
		// replaces the previous one.
		RequestPicture(id, (texture) => { friendProfilePicture = texture; }, callback);
	}

	void RequestPicture(string id, System.Action<Texture2D> store, ResultCallback callback) {
		FB.API("/" + id + "/picture?type=square", Facebook.HttpMethod.GET, (result) => {
			// An answer without an error still counts as a failure when it carries no texture, and
			// in that case the stored picture is kept.
			bool isSuccess = string.IsNullOrEmpty(result.Error) && result.Texture != null;
			if(isSuccess)
				store(result.Texture);
			Report(callback, isSuccess);
		});
	}

	static Dictionary<string, object> Parse(FBResult result) {
		if(!string.IsNullOrEmpty(result.Error)) {
			Debug.Log("FB error : " + result.Error);
			return null;
		}
		return Json.Deserialize(result.Text) as Dictionary<string, object>;
	}

	/// <summary>
	/// Every request reports through here, so a caller may pass a null callback.
	/// </summary>
	static void Report(ResultCallback callback, bool isSuccess) {
		if(callback != null)
			callback(isSuccess);
	}
}
