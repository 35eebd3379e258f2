/*
 * Connects to PlayerIO on Awake and keeps the resulting client for BigDB reads and writes of a
 * version record and per-player best-score records. Every method that uses client needs the
 * connection callback to have run first, which GetIsConnected reports. Each BigDB call goes
 * through LoadOrCreate, so a key that doesn't exist yields a new object to fill in.
 */
using UnityEngine;
using System;
using PlayerIOClient;

public class LevelDataPlayerIO : MonoBehaviour {
	public delegate void ActionCallback();

	#region Primary Attributes
	public UILabel labelVersion;
	//======= Const Values =========
	const string PLAYERIO_GAME_ID = "YOUR_PLAYERIO_GAME_ID";
	const string LEVELDATA_TABLE_NAME = "LevelData";
	const string MYPLAYER_TABLE_NAME = "MyPlayer";

	//========= For optimize =========
	public static LevelDataPlayerIO instance;
	public string codeVersion = "1.0.1";
	string fetchCodeVersion = string.Empty;

	//=========== For checking ===========
	int cacheLoadedBestScore = -1;

	private Client client;
	private bool isConnected;

	public bool GetIsConnected()
	{
		return isConnected;
	}

	public int GetBestScore()
	{
		return cacheLoadedBestScore;
	}

	public ActionCallback finishSaveScoreCallback;

	#endregion

	#region Primary Initialization
	void Initialize()
	{
		PlayerIO.UnityInit(this);
		
		Debug.Log("Connecting to PlayerIO");
		PlayerIO.Connect(
			PLAYERIO_GAME_ID,            //Game id (Get your own at playerio.com. 1: Core->Overview)
			"public",                   //The default connection id
			"testuser",                      //The user id
			null,                       //Authentication key
			null,                       //Partner id
			delegate(Client value) {    //Called when the connection has been established  
				Debug.Log("Connected to PlayerIO");

				// client and isConnected are set before FetchVersionCode, which dereferences
				// client.
				client = value;
				isConnected = true;

				FetchVersionCode();
			}
		);
	}
	#endregion
	
	#region OnGUI

	private void OOnGUI () {
		if(GUI.Button(new Rect(200,10,100,30), "Save")) {
			TestSendHighScore(JalnovexFacebookAPI.Instance.userProfileID, 9999);
		}
		
		if(GUI.Button(new Rect(200,40,100,30), "Load")) {
			TestReceiveHighScore(JalnovexFacebookAPI.Instance.userProfileID);
		}
	}
	#endregion

	#region Check Version
	public bool IsVersionMatch
	{
		get {
			// Ordinal comparison of the local codeVersion with the "code" field of the
			// versioncheck record; until that fetch returns, it compares against
			// fetchCodeVersion's initial value.
			return string.Equals(codeVersion, fetchCodeVersion);
		}
	}
	
	public void FetchVersionCode(ActionCallback callback = null)
	{
		client.BigDB.LoadOrCreate(LEVELDATA_TABLE_NAME, "versioncheck", delegate(DatabaseObject result) {
			fetchCodeVersion = result.GetString("code");

			// The label shows the local codeVersion, not the fetched one.
			labelVersion.text = "Beta " + this.codeVersion;
			
			if(callback != null)
				callback();
		});
	}
	#endregion

	#region Test PlayerIO

	public void TestReceiveHighScore(string id, ActionCallback callback = null)
	{
		client.BigDB.LoadOrCreate(MYPLAYER_TABLE_NAME, id, delegate(DatabaseObject result) {
			// A record without createat is treated as new: it gets timestamps and a zero bestscore
			// and is saved, and the cache is set to 0 to match.
			if(!result.Contains("createat")) {
				result.Set("createat", DateTime.Now);
				result.Set("bestscore", 0);
				result.Set("lastupdate", DateTime.Now);
				result.Save();

				cacheLoadedBestScore = 0;

				if(callback != null)
					callback();

				Debug.Log (id + "- best score - " + result.GetInt("bestscore"));
			} else {
				cacheLoadedBestScore = result.GetInt("bestscore");

				if(callback != null) {
					callback();
				}
				Debug.Log (id + "- best score - " + result.GetInt("bestscore"));
			}
		});
	}

	public void TestSendHighScore(string id, int bestScore)
	{
		// Writes bestScore without comparing it to the stored one; createat is added only if
		// missing, so an existing one keeps its value.
		client.BigDB.LoadOrCreate(MYPLAYER_TABLE_NAME, id, delegate(DatabaseObject result) {
			if(!result.Contains("createat")) {
				result.Set("createat", DateTime.Now);
			}

			result.Set("bestscore", bestScore);
			result.Set("lastupdate", DateTime.Now);
			result.Save();

			if(finishSaveScoreCallback != null)
				finishSaveScoreCallback();

			Debug.Log (id + "- best score - " + bestScore + " saved");
		});
	}

	void Test()
	{
		// Replaces "prob" with 6 nested arrays keyed "0" to "5", each holding keys "0" to "7" set
		// to 0.
		client.BigDB.LoadOrCreate(LEVELDATA_TABLE_NAME, "obstaclepropability", delegate(DatabaseObject result) {
			DatabaseArray type = new DatabaseArray();
			result.Set("prob", type);
			
			for(int a = 0; a < 6; a++) {
				DatabaseArray subType = new DatabaseArray();
				for(int b = 0; b < 8; b++) {
					subType.Set(string.Empty + b, 0);
				}
				type.Set(a.ToString(), subType);
			}
			
			result.Save();
			Debug.Log("Finish");
		});
	}
	#endregion

	void Awake() {
		instance = this;
		Initialize();
	}
}
