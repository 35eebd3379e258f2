/*
 * Maps a quest record (uid, name, data) between a PlayerIO DatabaseObject and plain fields, using
 * the PropertyKey names as database keys. Init reads a record, ApplyValue writes every field and
 * saves, and SetInitvalue adds only missing keys.
 */
using UnityEngine;

public class DBQuest{

	public int uid;
	public string name;
	public string data;
	public enum PropertyKey
	{
		uid,
		name,
		data
	}

	/// <summary>
	/// These defaults apply to a quest that was not loaded, and uid -1 marks it as such.
	/// </summary>
	public DBQuest(){
		uid = -1;
		name = "NewQuest";
		data = "NoData";
	}

	public static DBQuest Clone(DBQuest dna){
		DBQuest newDNA = new DBQuest ();
		newDNA.uid = dna.uid;
		newDNA.name = dna.name;
		newDNA.data = dna.data;
		return newDNA;
	}

	/// <summary>
	/// The record must contain all three keys, which SetInitvalue ensures for new records.
	/// </summary>
	public static DBQuest Init(PlayerIOClient.DatabaseObject quest){
		DBQuest dna = new DBQuest ();
		dna.uid = quest.GetInt (DBQuest.PropertyKey.uid.ToString ());
		dna.name = quest.GetString (DBQuest.PropertyKey.name.ToString ());
		dna.data = quest.GetString (DBQuest.PropertyKey.data.ToString ());
		return dna;
	}

	public static  void ApplyValue(PlayerIOClient.DatabaseObject dbObj, DBQuest quest){
		string propertyKey = DBQuest.PropertyKey.uid.ToString ();
		dbObj.Set (propertyKey, quest.uid);
		propertyKey = DBQuest.PropertyKey.name.ToString ();
		dbObj.Set (propertyKey, quest.name);
		propertyKey = DBQuest.PropertyKey.data.ToString ();
		dbObj.Set (propertyKey, quest.data);
		dbObj.Save ();
	}

	/// <summary>
	/// Keys already present keep their stored values, so calling this again does not overwrite a
	/// quest.
	/// </summary>
	public static void SetInitvalue(PlayerIOClient.DatabaseObject quest,int uid,string name, string data){
		string key = DBQuest.PropertyKey.uid.ToString ();
		if (!quest.Contains (key)) {
			quest.Set (key, uid);
		}
		key = DBQuest.PropertyKey.name.ToString ();
		if (!quest.Contains (key)) {
			quest.Set (key, name);
		}
		key = DBQuest.PropertyKey.data.ToString ();
		if (!quest.Contains (key)) {
			quest.Set (key, data);
		}
		quest.Save ();
	}
}
