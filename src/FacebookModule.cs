/*
 * Drives a Facebook login and data fetch as a chain of callbacks over the jalnovexAPI wrapper.
 * Login leads to the user's profile, then the user's picture, then the friend list, then each
 * friend's missing picture, one request at a time. Only when that walk ends does
 * finishLoginAndRetrieveDataCallback fire. A failed step ends the chain without any callback.
 * Sharing and app invites go through the FB SDK directly. A looping coroutine empties queued
 * coroutine names to stop and start once per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookModule : Jalratra_ModuleMono<FacebookModule> {
	#region Inner class
	/// <summary>
	/// Per-friend record keyed by the social ID given to the constructor; name and picture start
	/// null and bestScore starts at -1.
	/// </summary>
	public class FriendData {
		public string socialId;									//ID
		public string profileName;								//Name
		public Texture2D profilePic;							//Profile Picture

		public int bestScore = -1;								//Not Use 8/21 : Cache the bestscore if use

		public FriendData(string _id) {
			socialId = _id;
		}
	}
	#endregion
	#region Delegate
	public delegate void ActionCallback();
	public ActionCallback finishLoginAndRetrieveDataCallback;
	public ActionCallback finishShareCallback;
	public ActionCallback finishFBInitCallback;
	#endregion
	List<string> fetchFriendProfilePicQuque = new List<string>();
	/// <summary>
	/// Coroutine names waiting for CoCoroutineService to stop or start them; the Add methods skip a
	/// name already queued, so each name appears at most once.
	/// </summary>
	List<string> stopCoroutineList = new List<string>();
	List<string> startCoroutineList = new List<string>();

	#region Testing
	string FriendSelectorTitle 		= "Play HeroFunFun with me!";
	string FriendSelectorMessage 		= "Beat my high-score! Check it out.";
	string FriendSelectorFilters 		= "[\"all\",\"app_users\",\"app_non_users\"]";
	string FriendSelectorData 		= "{test data}";
	string FriendSelectorExcludeIds = string.Empty;
	string FriendSelectorMax 			= "5";
	public readonly List<object> filters = new List<object>(){"app_non_users"};
	#endregion

	List<FriendData> friendDataList = new List<FriendData>();
	/// <summary>
	/// Index into jalnovexAPI.friendDataList of the friend whose picture request is in flight; -1
	/// means none is pending.
	/// </summary>
	int cacheFriendReqIndex = -1;

	public static FacebookModule Instance
	{
		get
		{
			// resourcesPath is set before InternalCallInstance is read, so the value is in place
			// the first time the instance is fetched.
			if(resourcesPath == null)
			{
				resourcesPath = "Facebook Module";
			}
			
			return InternalCallInstance;
		}
	}

	#region Optimization and JalnovexFBAPI Init

	public JalnovexFacebookAPI jalnovexAPI;

	/// <summary>
	/// Keeps an API object assigned beforehand, else takes the shared instance. The lambda reads
	/// finishFBInitCallback only when init finishes, so a handler set after this call still runs.
	/// </summary>
	protected override void Initialize ()
	{
		//API was already set up?
		if(jalnovexAPI == null)
			jalnovexAPI = JalnovexFacebookAPI.Instance;

		jalnovexAPI.Init(() => {
			//When FB.Init process finishes
			if(finishFBInitCallback != null)
				finishFBInitCallback();
		});

		fetchFriendProfilePicQuque = new List<string>();
		stopCoroutineList = new List<string>();
		startCoroutineList = new List<string>();
	}

	protected override void Linkage ()
	{
	}

	/// <summary>
	/// The coroutine is started by name so that StopCoroutine with the same name can end the
	/// earlier loop; without the stop, each call would add one more service loop.
	/// </summary>
	void RestartService()
	{
		//Restart optimization service
		StopCoroutine("CoCoroutineService");
		StartCoroutine("CoCoroutineService");
	}



	public override void Setup ()
	{
		RestartService();
	}

	public override void Reset ()
	{
		// Queued names are dropped before the restart, so nothing queued earlier runs after a
		// reset.
		fetchFriendProfilePicQuque.Clear();
		stopCoroutineList.Clear();
		startCoroutineList.Clear();

		RestartService();
	}
	#endregion

	#region Other methods

	protected override void WindowOnGUI ()
	{
		//Manually Login
		if(GUILayout.Button("Login"))
			LoginFacebook();

		//Load FB user Profile
		if(GUILayout.Button("Req Profile"))
			RequestFBUserProfile();
		if(GUILayout.Button("Req Pic"))
			RequestFBProfilePic();

		if(GUILayout.Button("Req FriendList"))
			RequestFBUserFriendList();

		if(GUILayout.Button("Req Friend ProfilePic"))
			AutoGetFriendsProfilePics();

		GUILayout.Label(jalnovexAPI.userProfileID);
		GUILayout.Label(jalnovexAPI.userProfileName);
		if(jalnovexAPI.userProfilePicture != null)
			GUI.DrawTexture(new Rect(200, 10, 128,128), jalnovexAPI.userProfilePicture);

		// Friend rows step 80 pixels down from y 200, so friend 2 is drawn at y 360.
		for(int a = 0; a < jalnovexAPI.friendDataList.Count; a++) {
			GUILayout.Label(jalnovexAPI.friendDataList[a].profileName);
			if(jalnovexAPI.friendDataList[a].profilePicture != null)
				GUI.DrawTexture(new Rect(200, 200 + (a * 80), 64,64), jalnovexAPI.friendDataList[a].profilePicture);
		}

	}
	#endregion

	void FBLoginSuccess(bool isSuccess)
	{
		if(isSuccess) {
			RequestFBUserProfile();
		} else {
		}
	}

	public void LoginFacebook()
	{
		// When the SDK already reports a login, the chain skips the login dialog and goes straight
		// to the profile request.
		if (FB.IsLoggedIn) {
			FBLoginSuccess(true);
		} else {
			jalnovexAPI.Login(FBLoginSuccess);
		}
	}

	public void LogoutFB()
	{
		jalnovexAPI.Logout();
	}

	public void ShareWithFriends()
	{
		string name = string.Format("Beat my {0} high score on HeroFunFun!", ScoreManager.instance.GetBestScore((int)GameBase.GameVersion.Version_03));
		string cap 
		= string.Format("{0} reached a score of {1} - can you beat me?", 
			jalnovexAPI.userProfileName, 
			ScoreManager.instance.GetBestScore((int)GameBase.GameVersion.Version_03));
		
		Facebook.FacebookDelegate genericCallback = new Facebook.FacebookDelegate(ShareSuccess);
		
		FB.Feed(string.Empty, "https://game-page.example/hero-page", name, cap, string.Empty, "http://assets.example/icon256.jpg", string.Empty,string.Empty,string.Empty,string.Empty, null, genericCallback);
	}
	
	public void ShareSuccess(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Log( string.Format("Failed to FB invite: {0}", result.Error));
		}
		else
		{
			Log( string.Format("FB share success {0}", result.Text));
		}
		// The result is disposed after logging, and finishShareCallback then fires on error as
		// well as on success.
		result.Dispose();
		
		if(finishShareCallback != null)
			finishShareCallback();
	}

	public void CallAppInviteRequest()
	{
		Facebook.FacebookDelegate genericCallback = new Facebook.FacebookDelegate(AppInviteSuccess);

		FB.AppRequest(FriendSelectorTitle, null, filters, null, null, string.Empty, string.Empty, genericCallback);
	}

	public void AppInviteSuccess(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Log( string.Format("Failed to FB invite: {0}", result.Error));
		}
		else
		{
			Log( string.Format("FB invite success {0}", result.Text));
			
			// The reply text is parsed as a JSON object; invited IDs arrive as a list under the
			// "to" key, and only their count is logged.
			var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
			
			if (dict.ContainsKey("to"))
			{
				var invited_ids = dict["to"] as List<object>;
				Log(string.Format("Send invite to {0} friend(s).", invited_ids.Count));
			}
		}
		result.Dispose();
	}

	public void RequestFBUserProfile()
	{
		jalnovexAPI.GetBasicUserProfile(GetBasicUserProfileSuccess);
	}

	public void RequestFBUserFriendList()
	{
		jalnovexAPI.GetUserFriendList(GetUserFriendListSuccess);
	}

	public void RequestFBProfilePic()
	{
		Log(string.Format("{0} : {1}", "FB id", jalnovexAPI.userProfileID));
		jalnovexAPI.GetPictureProfile(GetPictureProfileSuccess);
	}

	void GetBasicUserProfileSuccess(bool isSuccess)
	{
		if(isSuccess) {
			RequestFBProfilePic();
		} else {
		}
	}

	void GetUserFriendListSuccess(bool isSuccess)
	{
		if(isSuccess) {
			AutoGetFriendsProfilePics();
		} else {
		}
	}

	void GetPictureProfileSuccess(bool isSuccess)
	{
		if(isSuccess) {
			RequestFBUserFriendList();
		} else {
		}
	}

	/// <summary>
	/// Stores the fetched jalnovexAPI.friendProfilePicture only on success and while the index is
	/// still in range. The entry is read, changed and written back, so the list keeps the change
	/// whatever kind of type FriendData is. The walk resumes at the next index even after a
	/// failure.
	/// </summary>
	void GetFriendPictureProfileSuccess(bool isSuccess)
	{
		if(isSuccess && cacheFriendReqIndex != -1 && jalnovexAPI.friendDataList.Count > cacheFriendReqIndex) {
			JalnovexFacebookAPI.FriendData cacheData = jalnovexAPI.friendDataList[cacheFriendReqIndex];
			cacheData.profilePicture = jalnovexAPI.friendProfilePicture;
			jalnovexAPI.friendDataList[cacheFriendReqIndex] = cacheData;
		}

		AutoGetFriendsProfilePics(cacheFriendReqIndex + 1);
	}

	/// <summary>
	/// Requests the first friend from firstIndex on that has no picture, then returns; the reply
	/// re-enters through GetFriendPictureProfileSuccess. Example with three friends, friend 1
	/// already pictured: the call at 0 requests friend 0, its reply calls 1, which skips to friend
	/// 2, and that reply calls 3. The loop is then empty, so the finish callback fires.
	/// </summary>
	void AutoGetFriendsProfilePics(int firstIndex = 0)
	{
		cacheFriendReqIndex = -1;
		for(int a = firstIndex; a < jalnovexAPI.friendDataList.Count; a++) {
			if(jalnovexAPI.friendDataList[a].profilePicture == null) {
				cacheFriendReqIndex = a;
				jalnovexAPI.GetPictureProfile(jalnovexAPI.friendDataList[a].profileId, GetFriendPictureProfileSuccess);
				return;
			}
		}

		if(finishLoginAndRetrieveDataCallback != null)
			finishLoginAndRetrieveDataCallback();
	}

	void AddStartCoroutineList(string methodName)
	{
		if(startCoroutineList.Contains(methodName))
			return;

		startCoroutineList.Add(methodName);
	}

	void AddStopCoroutineList(string methodName)
	{
		if(stopCoroutineList.Contains(methodName)) {
			return;
		}

		stopCoroutineList.Add(methodName);
	}

	/// <summary>
	/// Runs one pass per frame for as long as the coroutine lives. Each loop acts on index 0 and
	/// removes it, with a-- undoing the increment, so the list empties front to back, including
	/// names added during the pass.
	/// </summary>
	IEnumerator CoCoroutineService()
	{
		while(true) {

			for(int a = 0; a < stopCoroutineList.Count; a++) {
				StopCoroutine(stopCoroutineList[a]);
				stopCoroutineList.RemoveAt(0);
				a--;
			}

			for(int a = 0; a < startCoroutineList.Count; a++) {
				StartCoroutine(startCoroutineList[a]);
				startCoroutineList.RemoveAt(0);
				a--;
			}

			yield return null;
		}
	}
}
