/*
 * Maps one player record between a PlayerIO DatabaseObject and plain fields, and keeps the stored
 * password as a salted PBKDF2 hash. The PropertyKey member names double as the database keys. Init
 * reads a record into a new DBPlayer, and ApplyValue writes one back and saves it. SetInitvalue
 * fills only the keys a record lacks. HashPassword and VerifyPassword share DeriveKey, so both
 * always use the same iteration count, hash algorithm and key length.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class DBPlayer {

	/// <summary>
	/// Changing this makes every existing hash fail VerifyPassword, because the count is not stored
	/// with the hash.
	/// </summary>
	private const int PASSWORD_ITERATIONS = 100000;

	public int uid;
	public string username;
	/// <summary>
	/// This holds the stored "salt:hash" string after Init, or a new plain value until ApplyValue
	/// hashes it.
	/// </summary>
	public string password;
	public int studentid;
	public int roomid;
	public int schoolid;
	public string avatardata;
	public int loginbonus;
	public DateTime lastlogin;
	/// <summary>
	/// Each name is used through ToString as a database key, so renaming a member changes which
	/// field is read or written.
	/// </summary>
	public enum PropertyKey
	{
		uid,
		username,
		password,
		studentid,
		roomid,
		schoolid,
		avatardata,
		loginbonus,
		lastlogin
	}

	/// <summary>
	/// The uid of -1 marks an object that was not loaded from the database.
	/// </summary>
	public DBPlayer(){
		uid = -1;
		username = "NewPlayer";
		password = "1234";
		studentid = 0;
		roomid = 0;
		schoolid = 0;
		avatardata = string.Empty;
		loginbonus = 0;
		lastlogin = DateTime.Now;
	}

	/// <summary>
	/// This copies field by field. Strings and the DateTime are shared as values, so changing a
	/// field on the copy leaves the source unchanged.
	/// </summary>
	public static DBPlayer Clone(DBPlayer dna){
		DBPlayer newDNA = new DBPlayer ();
		newDNA.uid = dna.uid ;
		newDNA.username = dna.username;
		newDNA.password = dna.password ;
		newDNA.studentid = dna.studentid ;
		newDNA.roomid = dna.roomid ;
		newDNA.schoolid = dna.schoolid ;
		newDNA.avatardata = dna.avatardata ;
		newDNA.loginbonus = dna.loginbonus;
		newDNA.lastlogin = dna.lastlogin;
		return newDNA;
	}

	/// <summary>
	/// Each field is read under its PropertyKey name, so the record must hold every key.
	/// SetInitvalue is what guarantees this for new records.
	/// </summary>
	public static DBPlayer Init(PlayerIOClient.DatabaseObject player){
		DBPlayer dna = new DBPlayer ();
		dna.uid = player.GetInt (DBPlayer.PropertyKey.uid.ToString ());
		dna.username = player.GetString(DBPlayer.PropertyKey.username.ToString());
		dna.password = player.GetString(DBPlayer.PropertyKey.password.ToString());
		dna.studentid = player.GetInt(DBPlayer.PropertyKey.studentid.ToString());
		dna.roomid = player.GetInt(DBPlayer.PropertyKey.roomid.ToString());
		dna.schoolid = player.GetInt(DBPlayer.PropertyKey.schoolid.ToString());
		dna.avatardata = player.GetString(DBPlayer.PropertyKey.avatardata.ToString());
		dna.loginbonus = player.GetInt(DBPlayer.PropertyKey.loginbonus.ToString());
		dna.lastlogin = player.GetDateTime (DBPlayer.PropertyKey.lastlogin.ToString());
		return dna;
	}

	/// <summary>
	/// The keys here are literal strings that must match the PropertyKey names Init reads.
	/// </summary>
	public static  void  ApplyValue(PlayerIOClient.DatabaseObject dbObj, DBPlayer player){
		dbObj.Set("uid",player.uid);
		dbObj.Set("username",player.username);
		// A password equal to the stored string is taken as already hashed and left alone. Any
		// other value is hashed, and the hash is also written back into the passed player object.
		if (player.password != dbObj.GetString("password")) player.password = HashPassword(player.password);
		dbObj.Set("password",player.password);
		dbObj.Set("studentid",player.studentid);
		dbObj.Set("roomid",player.roomid);
		dbObj.Set("schoolid",player.schoolid);
		dbObj.Set("avatardata",player.avatardata);
		dbObj.Set("loginbonus",player.loginbonus);
		dbObj.Set("lastlogin",player.lastlogin);
		dbObj.Save();
	}

	/// <summary>
	/// Only missing keys are set, so an existing record keeps its values. avatardata, loginbonus
	/// and lastlogin ignore the parameters and start as empty, 0 and the current time.
	/// </summary>
	public static void SetInitvalue(PlayerIOClient.DatabaseObject player,int uid, string username, string password, int studentid, int roomid, int schoolid){
		string key = DBPlayer.PropertyKey.uid.ToString ();
		if (!player.Contains (key)) {
			player.Set (key, uid);
		}
		key = DBPlayer.PropertyKey.username.ToString ();
		if (!player.Contains (key)) {
			player.Set (key, username);
		}
		key = DBPlayer.PropertyKey.password.ToString ();
		if (!player.Contains (key)) {
			// The password is hashed only when the key is created, so the plain value is never
			// stored.
			player.Set (key, HashPassword(password));
		}
		key = DBPlayer.PropertyKey.studentid.ToString ();
		if (!player.Contains (key)) {
			player.Set (key, studentid);
		}
		key = DBPlayer.PropertyKey.roomid.ToString ();
		if (!player.Contains (key)) {
			player.Set (key, roomid);
		}
		key = DBPlayer.PropertyKey.schoolid.ToString ();
		if (!player.Contains (key)) {
			player.Set (key, schoolid);
		}
		key = DBPlayer.PropertyKey.avatardata.ToString ();
		if (!player.Contains (key)) {
			player.Set (key, string.Empty);
		}
		key = DBPlayer.PropertyKey.loginbonus.ToString ();
		if (!player.Contains (key)) {
			player.Set (key, 0);
		}
		key = DBPlayer.PropertyKey.lastlogin.ToString ();
		if (!player.Contains (key)) {
			player.Set (key, System.DateTime.Now);
		}
		player.Save ();
	}

	// A password is kept as "salt:hash" (PBKDF2 with SHA-256), never as its text.
	public static string HashPassword(string password){
		byte[] salt = RandomNumberGenerator.GetBytes(16);
		return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(DeriveKey(password, salt));
	}

	/// <summary>
	/// A null or empty stored value splits into one part and returns false. A part that is not
	/// valid Base64 makes Convert.FromBase64String throw.
	/// </summary>
	public static bool VerifyPassword(string stored, string password){
		string[] parts = (stored ?? string.Empty).Split(':');
		if (parts.Length != 2) return false;
		// FixedTimeEquals compares in time that does not depend on where the bytes differ, and it
		// returns false when the lengths differ.
		return CryptographicOperations.FixedTimeEquals(DeriveKey(password, Convert.FromBase64String(parts[0])), Convert.FromBase64String(parts[1]));
	}

	/// <summary>
	/// The result is a 32-byte key from 100000 rounds of PBKDF2 with SHA-256 over the given salt.
	/// </summary>
	static byte[] DeriveKey(string password, byte[] salt){
		return Rfc2898DeriveBytes.Pbkdf2(password, salt, PASSWORD_ITERATIONS, HashAlgorithmName.SHA256, 32);
	}
}
