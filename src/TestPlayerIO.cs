/*
 * An admin screen drawn with Unity's immediate-mode GUI that connects to PlayerIO and lists,
 * creates, edits and deletes player and quest objects in BigDB. Start calls Initialize, and once
 * the connect callback stores the client, OnGUI draws a menu, list, data and log window. A fetch
 * reads an admin index object whose numbered keys 1..lastid map uids to names, queues those names,
 * then loads each record in turn through a self-calling chain. Creating a record raises the lastid
 * counter with IncreaseUID, fills the new object and writes the uid-to-name pair into the index,
 * while deleting blanks that pair and deletes the record. The shared fields isFetching, menuId,
 * cellId and displayState decide what each window draws.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PlayerIOClient;
using System;

public class TestPlayerIO : MonoBehaviour {
    /// <summary>
    /// Receives true only when VerifyLoginPlayer finds the record and the password matches; every
    /// other outcome reports false.
    /// </summary>
    public delegate void CallBackDelegate(bool isSuccess);
    /// <summary>
    /// Receives the uid counter value produced by GetLastUID or IncreaseUID.
    /// </summary>
    public delegate void IDCallback(int id);
    

    /// <summary>
    /// Game id passed to PlayerIO.Connect in Initialize.
    /// </summary>
    private const string PLAYERIO_GAME_ID = "your-playerio-game-id";
    /// <summary>
    /// BigDB tables: player and quest records are keyed by username or quest name, and the admin
    /// table holds the index objects.
    /// </summary>
    private const string PLAYER_TABLE_NAME = "MyPlayer";
    private const string ADMIN_TABLE_NAME = "MyAdmin";
    private const string QUEST_TABLE_NAME = "MyQuest";
    
    /// <summary>
    /// Keys of the two admin index objects, each holding a "lastid" counter plus numeric keys that
    /// map a uid to a name.
    /// </summary>
    private const string ADMIN_KEY_PLAYER = "playeruid";
    private const string ADMIN_KEY_QUEST = "questuid";

    private Client client;
    /// <summary>
    /// Set true only in the connect success callback; OnGUI draws the List and Data windows only
    /// while it is true.
    /// </summary>
    private bool isConnectedToPlayerIO = false;
    /// <summary>
    /// True from the start of a fetch until its chain finishes or fails; while set, menu toggles
    /// are ignored, DataWindow draws nothing and the list shows a progress label.
    /// </summary>
    private bool isFetching = false;
    /// <summary>
    /// Set true when the player chain empties its queue; once true the list stops offering the
    /// fetch button and shows the records instead.
    /// </summary>
    private bool playerFetchComplete = false;
    /// <summary>
    /// Quest counterpart of playerFetchComplete, set when RecursiveFetchQuest empties its queue.
    /// </summary>
    private bool questFetchComplete = false;

    private List<DBPlayer> playerList = new List<DBPlayer>();
    private List<DBQuest> questList = new List<DBQuest>();

    /// <summary>
    /// Names waiting to be loaded, consumed from the front by the recursive fetch; a non-empty
    /// queue makes a second fetch request refuse to start.
    /// </summary>
    private List<string> fetchUsernameList = new List<string>();
    private List<string> fetchQuestnameList = new List<string>();

    /// <summary>
    /// Working copy edited by the Data window: a clone for edit, a new object for create, and null
    /// again after Cancel, Apply or Create.
    /// </summary>
    private DBPlayer cacheEditPlayer;
    private DBQuest cacheEditQuest;

    /// <summary>
    /// Holds at most the ten newest messages, which LogWindow prints newest first.
    /// </summary>
    private List<string> logList = new List<string>();

    private const float LOG_WINDOW_HEIGHT = 150;
    /// <summary>
    /// Index 0 is the width of the menu window and Back button, index 1 the width of the list
    /// window; OnGUI advances posX by each width plus a 5 pixel gap.
    /// </summary>
    private float[] columnLength = new float[2] { 80, 200 };
    /// <summary>
    /// Height of the menu window.
    /// </summary>
    private float[] rowLength = new float[1] { 70 };

    private Vector2 scrollPosition = Vector2.zero;
    /// <summary>
    /// Index of the selected entry in questList or playerList, chosen by menuId; DataWindow treats
    /// any out-of-range value as no selection.
    /// </summary>
    private int cellId = 0;
    /// <summary>
    /// 0 shows quests, 1 shows players; players are shown first.
    /// </summary>
    private int menuId = 1;

    //display state
    //0: normal 1: edit 2: create
    private int displayState = 0;



    /// <summary>
    /// Runs once, from the connect success callback, after client has been set.
    /// </summary>
    void TestStart() {
        LogPlayerUsernames();
    }
    void LogPlayerUsernames() {
        // Loads up to 1000 player objects through the "ByUsername" index with null path and
        // bounds, then logs the count and each username.
        client.BigDB.LoadRange(PLAYER_TABLE_NAME, "ByUsername", null, null, null, 1000, (value) => {
            Debug.Log(value.Length.ToString());
            for (int i = 0; i < value.Length; i++)
            {
                Debug.Log(value[i].GetString("username"));
            }
        });
    }
    #region Player
    void FetchPlayerList() {
        // A non-empty queue means a previous chain is still running, so a second one is refused
        // instead of interleaving with it.
        if (fetchUsernameList.Count > 0) {
            Log("FetchPlayerList error : fetchUsernameList has task");
            return;
        }
        isFetching = true;
        fetchUsernameList.Clear();
        playerList.Clear();

        // The player index object; a missing object arrives as a null result rather than through
        // the error callback.
        client.BigDB.Load(ADMIN_TABLE_NAME, ADMIN_KEY_PLAYER, (result) => {
            if (result == null) {
                Log("FetchPlayerList Error : playeruid is null");
                isFetching = false;
                return;
            }
            if (!result.Contains("lastid")) {
                Log("Error playeruid has no lastid");
                isFetching = false;
                return;
            }
            // Example: lastid 3 with keys "1" and "3" present queues two names and skips 2. Keys
            // blanked by a delete still hold "" and are queued, then skipped by
            // RecursiveFetchPlayer.
            int lastid = result.GetInt("lastid");
            for (int i = 1; i <= lastid; i++) {
                if (result.Contains(i.ToString())) {
                    fetchUsernameList.Add(result.GetString(i.ToString()));
                }
            }
            Log("Begin Fetching player data");
            // Starts the chain that fills playerList and finally clears isFetching.
            RecursiveFetchPlayer();
        }, (error) => {
            Log("FetchPlayerList Error : " + error.Message);
            isFetching = false;
        });
    }
    /// <summary>
    /// Handles one queued name per step; the next step starts from inside the load callbacks, so
    /// loads run one after another, and an empty queue ends the fetch and marks it complete.
    /// </summary>
    void RecursiveFetchPlayer() {
        if (fetchUsernameList.Count == 0) {
            Log("Finish RecursiveFetchPlayer");
            playerFetchComplete = true;
            isFetching = false;
            return;
        }

        string username = fetchUsernameList[0];//first element 0
        // Blank names left by DeleteUser are dropped at once without a server request.
        if (string.IsNullOrEmpty(username)) {
            fetchUsernameList.RemoveAt(0);
            RecursiveFetchPlayer();
        } else {
            // A missing object or one without a username is logged and skipped, and the error
            // callback also continues the chain, so one bad entry does not stop the rest.
            client.BigDB.Load(PLAYER_TABLE_NAME, username, (result) => {
                Debug.Log("result : " + (result == null ? "null" : result.ToString()));
                if (result == null) {
                    Log("RecursiveFetchPlayer : result null : " + username);
                } else {
                    if (!result.Contains("username")) {
                        Log("FetchPlayerFromUsername error : no username property");
                    } else {
                        playerList.Add(DBPlayer.Init(result));
                    }
                }
                RecursiveFetchPlayer();
            }, (value) => {
                Log("RecursiveFetchPlayer : skip username : " + username);
                RecursiveFetchPlayer();
            });
            fetchUsernameList.RemoveAt(0);
        }
    }
    /// <summary>
    /// Loads the player by username and checks the stored password with DBPlayer.VerifyPassword; on
    /// a match it stamps lastlogin with local time, saves, and reports true before returning. Every
    /// other path reaches the false call below, and a null callback is allowed.
    /// </summary>
    public void VerifyLoginPlayer(string username, string password, CallBackDelegate callBackDelegate) {
        client.BigDB.Load(PLAYER_TABLE_NAME, username, (result) => {
            Debug.Log("result : " + (result == null ? "null" : result.ToString()));
            if(result == null) {
                Log("VerifyUser error : no username " + username);
            } else {
                if (!result.Contains("username")) {
                    Log("VerifyUser error : no username property");
                }else{
                    if (DBPlayer.VerifyPassword(result.GetString("password"), password)) {
                        result.Set("lastlogin", DateTime.Now);
                        result.Save();
                        if (callBackDelegate != null)
                            callBackDelegate(true);
                        return;
                    }
                }
            }
            if (callBackDelegate != null)
                callBackDelegate(false);
        },(value) => {
            if (callBackDelegate != null)
                callBackDelegate(false);
        });
    }
    /// <summary>
    /// Reloads the stored player and lets DBPlayer.ApplyValue copy the edited values onto it;
    /// DataWindow replaces the local list entry right away without waiting for this.
    /// </summary>
    void ApplyUser(DBPlayer player) {
        string username = player.username;
        client.BigDB.Load(PLAYER_TABLE_NAME, username, (result) => {
            Debug.Log("result : " + (result == null ? "null" : result.ToString()));
            if (result == null) {
                Log("ApplyUser error : no username " + username);
            } else {
                DBPlayer.ApplyValue(result, player);
                Log("User " + username + " applied.");
            }
        }, (value) => {
            Log("ApplyUser Error : no username " + username);
        });
    }
    /// <summary>
    /// Sends two independent requests, one blanking the uid in the index and one deleting the
    /// record, and removes the local entry at once, before either callback has run.
    /// </summary>
    void DeleteUser(DBPlayer player) {
        //delete username from uuid
        string uid = player.uid.ToString();
        client.BigDB.LoadOrCreate(ADMIN_TABLE_NAME, ADMIN_KEY_PLAYER, (result) => {
            if (result.Contains(uid)) {
                //remove from json
                result.Set(uid, string.Empty);
                result.Save();
            } else {
                Log("DeleteUser error : no uid " + uid);
            }
        });
        //delete username                    
        string username = player.username;
        client.BigDB.Load(PLAYER_TABLE_NAME, username, (result) => {
            Debug.Log("result : " + (result == null ? "null" : result.ToString()));
            if (result == null) {
                Log("DeleteUser error : no username " + username);
            } else {
                if (!result.Contains("username")) {
                    Log("DeleteUser error : no username property");
                } else {
                    // The record is deleted only after confirming the loaded object really carries
                    // a username.
                    client.BigDB.DeleteKeys(PLAYER_TABLE_NAME, username);
                    Log("User " + username + " deleted.");                    
                }
            }
        },(value) => {
            Log("DeleteUser Error : no username " + username);
        });

        // DataWindow decrements cellId right after this call so the selection follows the
        // shortened list.
        playerList.Remove(player);
        Log("Delete username callback");
    }
    /// <summary>
    /// LoadOrCreate returns an object either way; one without a username counts as new, gets an id
    /// from IncreaseUID, is filled by DBPlayer.SetInitvalue and is then paired in the index. The
    /// entry DataWindow added before this call is replaced with DBPlayer.Init(result) so the local
    /// copy carries the stored values.
    /// </summary>
    void CreatePlayerToBigDB(string username, string password, int studentid, int roomid, int schoolid) {
        client.BigDB.LoadOrCreate(PLAYER_TABLE_NAME, username, (result) => {
            Debug.Log("result : " + (result == null ? "null" : result.ToString()));
            if (!result.Contains("username")) {
                IncreaseUID(ADMIN_KEY_PLAYER, (id) => {
                    DBPlayer.SetInitvalue(result, id, username, password, studentid, roomid, schoolid);
                    Log(string.Format("Create user {0} successfull.",username));
                    CreatePlayerUIDPair(id.ToString(), username);
                    int index = playerList.FindIndex(p => p.username == username);
                    if (index >= 0) playerList[index] = DBPlayer.Init(result);
                });
            } else {
                Log("Username is already taken.");
                // Removes every local entry with this name, including the one DataWindow just
                // added, since the server already held the name.
                playerList.RemoveAll(p => p.username == username);
            }
        });
    }
    /// <summary>
    /// Writes the uid-to-username pair into the player index unless that uid key already exists
    /// there.
    /// </summary>
    void CreatePlayerUIDPair(string uid, string username) {
        client.BigDB.LoadOrCreate(ADMIN_TABLE_NAME, ADMIN_KEY_PLAYER, (result) => {
            if (!result.Contains(uid)) {
                result.Set(uid, username);
                result.Save();
                Log(string.Format("PlayerUIDPair successful {0} : {1}", uid, username));
            } else {
                Log("PlayerUIDPair already have uid");
            }
        });
    }
    /// <summary>
    /// Checks only the locally fetched list; a name that was never fetched is caught later by the
    /// server check in CreatePlayerToBigDB.
    /// </summary>
    bool CheckIfUsernameAlreadyTaken(string username) {
        for (int i = 0; i < playerList.Count; i++) {
            if (string.Equals(username, playerList[i].username)) {
                return true;
            }
        }
        return false;
    }
    #endregion
    #region Quest
    /// <summary>
    /// Same flow as CreatePlayerToBigDB for quests: a new object gets an id, initial values and an
    /// index pair, and the local entry is refreshed or removed.
    /// </summary>
    void CreateQuestToBigDB(string name, string data) {
        client.BigDB.LoadOrCreate(QUEST_TABLE_NAME, name, (result) => {
            Debug.Log("result : " + (result == null ? "null" : result.ToString()));
            if (!result.Contains("name")) {
                IncreaseUID(ADMIN_KEY_QUEST, (id) => {
                    DBQuest.SetInitvalue(result, id, name, data);
                    Log(string.Format("Create quest {0} successfull.", name));
                    CreateQuestUIDPair(id.ToString(), name);
                    int index = questList.FindIndex(q => q.name == name);
                    if (index >= 0) questList[index] = DBQuest.Init(result);
                });
            } else {
                Log("Quest name is already taken.");
                // Drops the entry DataWindow added, along with any other local entry of the same
                // name.
                questList.RemoveAll(q => q.name == name);
            }
        });
    }
    /// <summary>
    /// Writes the uid-to-name pair into the quest index unless the uid key is already present.
    /// </summary>
    void CreateQuestUIDPair(string uid, string name) {
        client.BigDB.LoadOrCreate(ADMIN_TABLE_NAME, ADMIN_KEY_QUEST, (result) => {
            if (!result.Contains(uid)) {
                result.Set(uid, name);
                result.Save();
                Log(string.Format("QuestUIDPair successful {0} : {1}", uid, name));
            } else {
                Log("QuestUIDPair already have uid");
            }
        });
    }
    /// <summary>
    /// Quest counterpart of FetchPlayerList: reads the quest index, queues names 1..lastid and
    /// starts RecursiveFetchQuest.
    /// </summary>
    void FetchQuestList() {
        if (fetchQuestnameList.Count > 0) {
            Log("FetchQuestList error : fetchQuestList has task");
            return;
        }
        isFetching = true;
        fetchQuestnameList.Clear();
        questList.Clear();

        client.BigDB.Load(ADMIN_TABLE_NAME, ADMIN_KEY_QUEST, (result) => {
            if (result == null) {
                Log("FetchQuestList Error : questuid is null");
                isFetching = false;
                return;
            }
            if (!result.Contains("lastid")) {
                Log("Error questuid has no lastid");
                isFetching = false;
                return;
            }
            // Blanked entries are queued as empty strings here and skipped in RecursiveFetchQuest.
            int lastid = result.GetInt("lastid");
            for (int i = 1; i <= lastid; i++) {
                if (result.Contains(i.ToString())) {
                    fetchQuestnameList.Add(result.GetString(i.ToString()));
                }
            }
            Log("Begin Fetching quest data");
            RecursiveFetchQuest();
        }, (error) => {
            Log("FetchQuestList Error : " + error.Message);
            isFetching = false;
        });
    }
    /// <summary>
    /// Reloads the stored quest and lets DBQuest.ApplyValue copy the edited fields onto it.
    /// </summary>
    void ApplyQuest(DBQuest quest) {
        string questname = quest.name;
        client.BigDB.Load(QUEST_TABLE_NAME, questname, (result) => {
            Debug.Log("result : " + (result == null ? "null" : result.ToString()));
            if (result == null) {
                Log("ApplyQuest error : no questname " + questname);
            } else {
                DBQuest.ApplyValue(result, quest);
                Log("Quest " + questname + " applied.");
            }
        }, (value) => {
            Log("ApplyQuest Error : no questname " + questname);
        });
    }
    /// <summary>
    /// Blanks the uid in the quest index, deletes the quest object, and removes the local entry
    /// without waiting for either request.
    /// </summary>
    void DeleteQuest(DBQuest quest) {
        //delete questname from uuid
        string uid = quest.uid.ToString();
        client.BigDB.LoadOrCreate(ADMIN_TABLE_NAME, ADMIN_KEY_QUEST, (result) => {
            if (result.Contains(uid)) {
                //remove from json
                result.Set(uid, string.Empty);
                result.Save();
            } else {
                Log("DeleteQuest error : no uid " + uid);
            }
        });
        //delete questname
        string questname = quest.name;
        client.BigDB.Load(QUEST_TABLE_NAME, questname, (result) => {
            Debug.Log("result : " + (result == null ? "null" : result.ToString()));
            if (result == null) {
                Log("Deletequest error : no questname " + questname);
            } else {
                if (!result.Contains("name")) {
                    Log("DeleteQuest error : no name property");
                } else {
                    // Deletion happens only after confirming the loaded object carries a name.
                    client.BigDB.DeleteKeys(QUEST_TABLE_NAME, questname);
                    Log("Quest " + questname + " deleted.");
                }
            }
        }, (value) => {
            Log("DeleteQueset Error : no questname " + questname);
        });

        questList.Remove(quest);
        Log("Delete questname callback");
    }
    /// <summary>
    /// One queued quest per step, continued from the load callbacks; blank names are skipped and an
    /// empty queue ends the fetch.
    /// </summary>
    void RecursiveFetchQuest() {
        if (fetchQuestnameList.Count == 0) {
            Log("Finish RecursiveFetchQuest");
            isFetching = false;
            questFetchComplete = true;
            return;
        }

        string questname = fetchQuestnameList[0];//first element 0
        if (string.IsNullOrEmpty(questname)) {
            fetchQuestnameList.RemoveAt(0);
            RecursiveFetchQuest();
        } else {
            // Missing objects, objects without a name and load errors are logged and passed over,
            // so the chain always moves on.
            client.BigDB.Load(QUEST_TABLE_NAME, questname, (result) => {
                Debug.Log("result : " + (result == null ? "null" : result.ToString()));
                if (result == null) {
                    Log("RecursiveFetchQuest Error : no questname " + questname);
                } else {
                    if (!result.Contains("name")) {
                        Log("FetchQuestFromQuestname error : no questname property");
                    } else {
                        questList.Add(DBQuest.Init(result));
                    }
                }
                RecursiveFetchQuest();
            }, (value) => {
                Log("RecursiveFetchQuest Error : no questname "+questname);
                RecursiveFetchQuest();
            });
            fetchQuestnameList.RemoveAt(0);
        }
    }
    /// <summary>
    /// Local-only duplicate check; CreateQuestToBigDB repeats the check against the server.
    /// </summary>
    bool CheckIfQuestNameAlreadyTaken(string questname) {
        for (int i = 0; i < questList.Count; i++) {
            if (string.Equals(questname, questList[i].name)) {
                return true;
            }
        }
        return false;
    }
    #endregion
    /// <summary>
    /// Reads the counter without changing it; an index without "lastid" is given 1, saved, and 1 is
    /// reported.
    /// </summary>
    void GetLastUID(string key, IDCallback callback) {
        client.BigDB.LoadOrCreate(ADMIN_TABLE_NAME, key, (result) => {
            if (!result.Contains("lastid")) {
                result.Set("lastid", 1);
                result.Save();
                if (callback != null)
                    callback(1);
            } else {
                if (callback != null)
                    callback(result.GetInt("lastid"));
            }
        });
    }
    /// <summary>
    /// Raises the counter and saves it before reporting. Example: lastid 4 becomes 5 and 5 is
    /// returned; a missing counter is set to 1 and 1 is returned, so ids start at 1 like the fetch
    /// loops.
    /// </summary>
    void IncreaseUID(string key, IDCallback callback) {
        client.BigDB.LoadOrCreate(ADMIN_TABLE_NAME, key, (result) => {
            if (!result.Contains("lastid")) {
                result.Set("lastid", 1);
                result.Save();
                if (callback != null)
                    callback(1);
            } else {
                int lastid = result.GetInt("lastid") + 1;
                result.Set("lastid", lastid);
                result.Save();
                if (callback != null)
                    callback(lastid);
            }
        });
    }
    /// <summary>
    /// Writes to the Unity console and keeps a rolling list for LogWindow, dropping the oldest
    /// entry past ten.
    /// </summary>
    void Log(string text) {
        Debug.Log(text);
        logList.Add(text);
        if (logList.Count > 10) {
            logList.RemoveAt(0);
        }
    }
    /// <summary>
    /// Returns fallback when the text is not a whole number. Example: a field holding 7 edited to
    /// "7x" stays 7, and clearing it also keeps 7.
    /// </summary>
    static int ParseIntField(string text, int fallback) {
        int value;
        return int.TryParse(text, out value) ? value : fallback;
    }
    /// <summary>
    /// Prepares PlayerIO for Unity, then connects with the game id, the "public" connection, a
    /// fixed user id and two null arguments; only the success callback is given, and it stores the
    /// client and opens the GUI.
    /// </summary>
    void Initialize() {
        PlayerIO.UnityInit(this);
        isConnectedToPlayerIO = false;
        Log("Connecting to PlayerIO");
        PlayerIO.Connect(
            PLAYERIO_GAME_ID,//gameId 
            "public",
            "testuser", //userId
            null, null,
            value => {
                client = value;
                Log("connect success " + client.ToString());
                isConnectedToPlayerIO = true;
                TestStart();
            }
        );
    }
    void Start() {
        Initialize();
       
    }
    /// <summary>
    /// One button per entry, numbered from 1; pressing it selects that index and returns the Data
    /// window to view mode. The scroll content has a fixed height of 600.
    /// </summary>
    void ListWindow(int windowId) {        
        scrollPosition = GUI.BeginScrollView(new Rect(10, 20, columnLength[1]-15, Screen.height-20-25), scrollPosition, new Rect(0,0,columnLength[1] - 40, 600));
        if (menuId == 0) {//quest
            // The fetch button is offered only before a completed fetch and while none is running;
            // after that the list and an Add button are shown.
            if (!questFetchComplete && !isFetching) {
                if (GUILayout.Button("Fetch Quest Data")) {
                    FetchQuestList();
                }
            } else {
                for (int i = 0; i < questList.Count; i++) {
                    if (GUILayout.Button(string.Format("[{0}] {1}", i + 1, questList[i].name))) {
                        cellId = i;
                        displayState = 0;
                    }
                }
                if (isFetching) {
                    GUILayout.Label("Retriving data...");
                } else {
                    GUILayout.Label(string.Empty);
                    if (GUILayout.Button("Add Quest")) {
                        // A blank quest becomes the working copy and the Data window switches to
                        // create mode.
                        cacheEditQuest = new DBQuest();
                        displayState = 2;
                    }
                }
            }
        } else if (menuId == 1) {//player
            // Player counterpart of the quest branch: fetch button first, then the list and an Add
            // User button.
            if (!playerFetchComplete && !isFetching) {
                if (GUILayout.Button("Fetch Player Data")) {
                    FetchPlayerList();
                }
            } else {        
                for (int i = 0; i < playerList.Count; i++) {
                    if (GUILayout.Button(string.Format("[{0}] {1}", i + 1, playerList[i].username))) {
                        cellId = i;
                        displayState = 0;
                    }
                }
                if (isFetching) {
                    GUILayout.Label("Retriving data...");
                }else {
                    GUILayout.Label(string.Empty);
                    if (GUILayout.Button("Add User")) {
                        cacheEditPlayer = new DBPlayer();
                        displayState = 2;
                    }
                }
            }            
        }
        GUI.EndScrollView();
    }
    /// <summary>
    /// Draws the selected entry by displayState: 0 views it, 1 edits the working copy, 2 creates a
    /// new record; nothing is drawn during a fetch or without a valid selection.
    /// </summary>
    void DataWindow(int windowId) {
        if (isFetching) return;
        if (menuId == 0) {//quest
            // Create mode also returns here when the list is empty, since a valid selection is
            // required before any branch is drawn.
            if (cellId < 0 || cellId >= questList.Count) return;
            DBQuest quest = questList[cellId];
            if (displayState == 0) {
                GUILayout.Label(string.Format("QuestName : {0}", quest.name));
                GUILayout.Label(string.Format("data : {0}", quest.data));
                GUILayout.Label(string.Empty);

                if (GUILayout.Button("Edit")) {
                    // Editing works on a clone, so Cancel leaves the listed entry unchanged.
                    cacheEditQuest = DBQuest.Clone(quest);
                    displayState = 1;
                }
                if (GUILayout.Button("Delete")) {
                    DeleteQuest(quest);
                    // Moves the selection to the previous entry; deleting entry 0 gives -1, which
                    // the bounds check treats as nothing selected.
                    cellId--;
                }

            } else if (displayState == 1) {
                GUILayout.Label("data");
                cacheEditQuest.data = GUILayout.TextField(cacheEditQuest.data);

                if (GUILayout.Button("Cancel")) {
                    cacheEditQuest = null;
                    displayState = 0;
                }
                if (GUILayout.Button("Apply")) {
                    ApplyQuest(cacheEditQuest);
                    // The local list takes the edited copy immediately, before ApplyQuest's load
                    // has finished.
                    questList[cellId] = cacheEditQuest;
                    cacheEditQuest = null;
                    displayState = 0;
                }
            } else if (displayState == 2) {
                GUILayout.Label("Quest ID");
                cacheEditQuest.name = GUILayout.TextField(cacheEditQuest.name);
                GUILayout.Label("Data");
                cacheEditQuest.data = GUILayout.TextField(cacheEditQuest.data);

                if (GUILayout.Button("Cancel")) {
                    cacheEditQuest = null;
                    displayState = 0;
                }
                if (GUILayout.Button("Create")) {
                    // A name already in the local list is refused here without any server request.
                    if (CheckIfQuestNameAlreadyTaken(cacheEditQuest.name)) {
                        Log("Quest ID is already taken. Please use another ID");
                    } else {
                        CreateQuestToBigDB(cacheEditQuest.name, cacheEditQuest.data);
                        // Added before the server answers; CreateQuestToBigDB later replaces it
                        // with the stored object or removes it if the name was taken, and cellId
                        // selects it.
                        questList.Add(cacheEditQuest);
                        displayState = 0;
                        cellId = questList.Count - 1;
                        cacheEditQuest = null;
                    }
                }
            }
        } else if (menuId == 1) {//player
            if (cellId < 0 || cellId >= playerList.Count) return;
            DBPlayer player = playerList[cellId];
            if (displayState == 0) {
                GUILayout.Label(string.Format("Username : {0}", player.username));
                // Shows the password field stored on the player record as loaded.
                GUILayout.Label(string.Format("Password : {0}", player.password));
                GUILayout.Label(string.Format("Student ID : {0}", player.studentid));
                GUILayout.Label(string.Format("Room ID : {0}", player.roomid));
                GUILayout.Label(string.Format("School ID : {0}", player.schoolid));
                GUILayout.Label(string.Format("last login : {0}", player.lastlogin.ToString()));
                GUILayout.Label(string.Empty);

                if (GUILayout.Button("Edit")) {
                    cacheEditPlayer = DBPlayer.Clone(player);
                    displayState = 1;
                }
                if (GUILayout.Button("Delete")) {
                    DeleteUser(player);
                    // Same as the quest branch: the selection steps back one entry, and -1 means
                    // none.
                    cellId--;
                }

            } else if (displayState == 1) {
                GUILayout.Label("Password");
                cacheEditPlayer.password = GUILayout.TextField(cacheEditPlayer.password);
                GUILayout.Label("Student ID");
                // Numbers round-trip through text fields; ParseIntField keeps the previous value
                // while the text is not a valid integer.
                cacheEditPlayer.studentid = ParseIntField(GUILayout.TextField(cacheEditPlayer.studentid.ToString()), cacheEditPlayer.studentid);
                GUILayout.Label("Room ID");
                cacheEditPlayer.roomid = ParseIntField(GUILayout.TextField(cacheEditPlayer.roomid.ToString()), cacheEditPlayer.roomid);
                GUILayout.Label("School ID");
                cacheEditPlayer.schoolid = ParseIntField(GUILayout.TextField(cacheEditPlayer.schoolid.ToString()), cacheEditPlayer.schoolid);
                
                if (GUILayout.Button("Cancel")) {
                    cacheEditPlayer = null;
                    displayState = 0;
                }
                if (GUILayout.Button("Apply")) {
                    ApplyUser(cacheEditPlayer);
                    // The list shows the edited copy at once, independent of ApplyUser's result.
                    playerList[cellId] = cacheEditPlayer;
                    cacheEditPlayer = null;
                    displayState = 0;
                }
            } else if (displayState == 2) {
                GUILayout.Label("Username");
                cacheEditPlayer.username = GUILayout.TextField(cacheEditPlayer.username);
                GUILayout.Label("Password");
                cacheEditPlayer.password = GUILayout.TextField(cacheEditPlayer.password);
                GUILayout.Label("Student ID");
                cacheEditPlayer.studentid = ParseIntField(GUILayout.TextField(cacheEditPlayer.studentid.ToString()), cacheEditPlayer.studentid);
                GUILayout.Label("Room ID");
                cacheEditPlayer.roomid = ParseIntField(GUILayout.TextField(cacheEditPlayer.roomid.ToString()), cacheEditPlayer.roomid);
                GUILayout.Label("School ID");
                cacheEditPlayer.schoolid = ParseIntField(GUILayout.TextField(cacheEditPlayer.schoolid.ToString()), cacheEditPlayer.schoolid);
                
                if (GUILayout.Button("Cancel")) {
                    cacheEditPlayer = null;
                    displayState = 0;
                }
                if (GUILayout.Button("Create")) {
                    // Local duplicate check; the server-side check in CreatePlayerToBigDB covers
                    // names not fetched yet.
                    if (CheckIfUsernameAlreadyTaken(cacheEditPlayer.username)) {
                        Log("Username is already taken. Please use another name.");
                    } else {
                        CreatePlayerToBigDB(cacheEditPlayer.username, cacheEditPlayer.password, cacheEditPlayer.studentid, cacheEditPlayer.roomid, cacheEditPlayer.schoolid);
                        // Added before the server answers and later replaced or removed by
                        // CreatePlayerToBigDB's callback.
                        playerList.Add(cacheEditPlayer);
                        displayState = 0;
                        cellId = playerList.Count - 1;
                        cacheEditPlayer = null;
                    }
                }
            }
        }        
    }
    void LogWindow(int windowId) {
        // Iterates backwards so the newest message appears at the top.
        for (int i = logList.Count - 1; i >= 0; i--) {
            GUILayout.Label(logList[i]);
        }
    }
    /// <summary>
    /// Draws only in the "admin" scene. Window ids are handed out in drawing order and posX moves
    /// right past each column. Example: with a 600 pixel screen the Data window is 430 high and the
    /// log window starts at y 445 with height 145.
    /// </summary>
    void OnGUI() {
        if (!Application.loadedLevelName.Equals("admin")) return;

        int windowId = 0;
        float posX = 10;

        GUI.Window(windowId++, new Rect(posX,10, columnLength[0],rowLength[0]), (id) => {
            // Menu clicks are ignored while a fetch runs, so menuId cannot change under the fetch
            // chain.
            if (isFetching) return;
            if (GUI.Toggle(new Rect(5, 20, 100, 20), menuId == 0, "Quest")) {
                // Switching lists resets the selection and view mode, since cellId indexes the
                // other list.
                if (menuId != 0) {                            
                    cellId = 0;
                    displayState = 0;
                }                
                menuId = 0;
            }
            if (GUI.Toggle(new Rect(5, 35, 100, 20), menuId == 1, "Player")) {
                if (menuId != 1) {                    
                    cellId = 0;
                    displayState = 0;
                }
                menuId = 1;
            }            
        }, "Menu");        

        posX += columnLength[0] + 5;
        // The List and Data windows need the connected client, so they appear only after the
        // connect callback.
        if (isConnectedToPlayerIO) {
            GUI.Window(windowId++, new Rect(posX,10, columnLength[1],Screen.height - 20),ListWindow, "List");
        }
        posX += columnLength[1] + 5;
        if (isConnectedToPlayerIO) {
            GUI.Window(windowId++, new Rect(posX, 10, Screen.width - posX - 5, Screen.height - 20 - LOG_WINDOW_HEIGHT), DataWindow, "Data");
        }
        // The log window is drawn even before connecting, so connection messages are visible.
        GUI.Window(windowId++, new Rect(posX, 10 + Screen.height - 20 -LOG_WINDOW_HEIGHT + 5, Screen.width - posX - 5, 145),LogWindow, "Log Message");

        if (GUI.Button(new Rect(10,Screen.height-25,columnLength[0],15),"Back")) {
            // Leaves the admin screen for the "Login" scene.
            Application.LoadLevel("Login");
        }
    }
}
