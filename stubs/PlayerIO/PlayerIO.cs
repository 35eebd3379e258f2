// Stand-in for the PlayerIO client (a game's server, plain stand-in): Connect succeeds at once, BigDB answers
// on the next frame, as a server's reply arrives, and
// keeps tables of DatabaseObjects in one JSON file, bigdb.json in the data folder, so data lives across
// runs and a user can seed it. Format: { "Table": { "key": { "property": value } } } where a value is a
// number (int), a string, an array, or { "$date": "2026-01-01T00:00:00" } for a DateTime.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace PlayerIOClient
{
	public delegate void Callback<T>(T value);

	public class PlayerIOError : Exception
	{
		public PlayerIOError(string message) : base(message) { }
	}

	public static class PlayerIO
	{
		public static void UnityInit(MonoBehaviour behaviour) { }

		/// <summary>
		/// Succeeds at once on the caller's stack and ignores every argument, where the real client
		/// contacts the server and may fail.
		/// </summary>
		public static void Connect(string gameId, string connectionId, string userId, string auth, string partnerId, Callback<Client> successCallback)
		{
			successCallback(new Client());
		}
	}

	public class Client
	{
		public BigDB BigDB { get; } = new BigDB();
	}

	public class BigDB
	{
		internal static string FilePath { get { return Path.Combine(Application.persistentDataPath, "bigdb.json"); } }

		internal static JsonObject ReadAll()
		{
			return File.Exists(FilePath) ? (JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject ?? new JsonObject()) : new JsonObject();
		}

		internal static void Write(string table, string key, JsonObject data)
		{
			JsonObject all = ReadAll();
			if (!(all[table] is JsonObject t)) all[table] = t = new JsonObject();
			if (data == null) t.Remove(key); else t[key] = data.DeepClone();
			File.WriteAllText(FilePath, all.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		public void DeleteKeys(string table, params string[] keys) { Host.NextFrame(() => { foreach (string key in keys) Write(table, key, null); }); }

		static DatabaseObject Find(string table, string key)
		{
			return ReadAll()[table]?[key] is JsonObject o ? new DatabaseObject(table, key, (JsonObject)o.DeepClone()) : null;
		}

		public void Load(string table, string key, Callback<DatabaseObject> successCallback) { Host.NextFrame(() => successCallback(Find(table, key))); }
		/// <summary>
		/// The error callback is never called here; a missing key reaches the success callback as
		/// null.
		/// </summary>
		public void Load(string table, string key, Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback) { Load(table, key, successCallback); }

		public void LoadOrCreate(string table, string key, Callback<DatabaseObject> successCallback)
		{
			Host.NextFrame(() => successCallback(Find(table, key) ?? new DatabaseObject(table, key, new JsonObject())));
		}

		/// <summary>Lists the table ordered by the index's property (index "ByName" orders by "name"), from start to stop when given.</summary>
		public void LoadRange(string table, string index, object[] indexPath, object start, object stop, int limit, Callback<DatabaseObject[]> successCallback)
		{
			// indexPath is ignored; the index is taken from its name, not from one defined on the
			// server.
			Host.NextFrame(() => Range(table, index, start, stop, limit, successCallback));
		}

		static void Range(string table, string index, object start, object stop, int limit, Callback<DatabaseObject[]> successCallback)
		{
			string property = index.StartsWith("By") ? index.Substring(2) : index;
			IEnumerable<DatabaseObject> rows = (ReadAll()[table] as JsonObject ?? new JsonObject())
				.Select(p => new DatabaseObject(table, p.Key, (JsonObject)p.Value.DeepClone()));
			Func<DatabaseObject, string> keyOf = o => o.Value(property)?.ToString() ?? "";
			// Keys compare as ordinal text, so numbers sort as strings: a value of 10 comes before
			// 9, unlike a real index, which compares by type.
			rows = rows.Where(o => (start == null || string.CompareOrdinal(keyOf(o), start.ToString()) >= 0) && (stop == null || string.CompareOrdinal(keyOf(o), stop.ToString()) <= 0));
			successCallback(rows.OrderBy(keyOf, StringComparer.Ordinal).Take(limit).ToArray());
		}
	}

	public class DatabaseObject
	{
		readonly JsonObject data;
		public string Table { get; private set; }
		public string Key { get; private set; }

		internal DatabaseObject(string table, string key, JsonObject data) { Table = table; Key = key; this.data = data; }

		internal JsonNode Value(string property)
		{
			foreach (var p in data) if (string.Equals(p.Key, property, StringComparison.OrdinalIgnoreCase)) return p.Value;
			return null;
		}

		public bool Contains(string propertyExpression) { return data.ContainsKey(propertyExpression); }
		public DatabaseObject Set(string propertyExpression, int value) { data[propertyExpression] = value; return this; }
		public DatabaseObject Set(string propertyExpression, string value) { data[propertyExpression] = value; return this; }
		public DatabaseObject Set(string propertyExpression, DateTime value) { data[propertyExpression] = DatabaseArray.Date(value); return this; }
		public DatabaseObject Set(string propertyExpression, DatabaseArray value) { data[propertyExpression] = value.items; return this; }

		/// <summary>A missing property reads as 0 (or null); one of another type is an error.</summary>
		public int GetInt(string propertyExpression)
		{
			if (!Contains(propertyExpression)) return 0;
			return data[propertyExpression] is JsonValue v && v.TryGetValue(out int i) ? i : throw new PlayerIOError("Property " + propertyExpression + " is not an int");
		}
		public string GetString(string propertyExpression)
		{
			if (!Contains(propertyExpression)) return null;
			return data[propertyExpression] is JsonValue v && v.TryGetValue(out string s) ? s : throw new PlayerIOError("Property " + propertyExpression + " is not a string");
		}
		public DateTime GetDateTime(string propertyExpression)
		{
			string s = data[propertyExpression]?["$date"]?.GetValue<string>() ?? throw new PlayerIOError("Property " + propertyExpression + " is not a DateTime");
			return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		/// <summary>
		/// Writes the file at once, with no callback, where the real client sends the object to the
		/// server.
		/// </summary>
		public void Save() { BigDB.Write(Table, Key, data); }
		public override string ToString() { return Table + "/" + Key + " " + data.ToJsonString(); }
	}

	public class DatabaseArray
	{
		internal readonly JsonArray items = new JsonArray();

		internal static JsonObject Date(DateTime value) { return new JsonObject { ["$date"] = value.ToString("o", CultureInfo.InvariantCulture) }; }

		DatabaseArray Put(string index, JsonNode value)
		{
			int i = int.Parse(index, CultureInfo.InvariantCulture);
			while (items.Count <= i) items.Add(null);
			items[i] = value;
			return this;
		}

		public DatabaseArray Set(string propertyExpression, int value) { return Put(propertyExpression, JsonValue.Create(value)); }
		public DatabaseArray Set(string propertyExpression, DatabaseArray value) { return Put(propertyExpression, value.items); }
	}
}
