// Stand-in for Unity's UnityEngine.PlayerPrefs (the engine is not on this machine): keys and values kept in
// memory and written to playerprefs.json under Application.persistentDataPath on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine;

public class PlayerPrefsException : System.Exception
{
    public PlayerPrefsException(string error) : base(error) { }
}

public class PlayerPrefs
{
    private static Dictionary<string, object> values;
    private static string loadedFrom;

    private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

    private static Dictionary<string, object> Values
    {
        get
        {
            var path = FilePath;
            // The cache holds only while persistentDataPath names the same folder, so changing
            // GAME_DATA_DIR reads that folder's file. Unity keeps PlayerPrefs in a platform store
            // of its own, apart from persistentDataPath.
            if (values != null && loadedFrom == path) return values;
            loadedFrom = path;
            values = new Dictionary<string, object>();
            if (File.Exists(path))
            {
                var stored = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path));
                foreach (var kv in stored)
                    values[kv.Key] = kv.Value.type switch { "int" => (object)(int)kv.Value.i, "float" => (float)kv.Value.f, _ => kv.Value.s };
            }
            return values;
        }
    }

    private sealed class Entry
    {
        public string type;
        public long i;
        public double f;
        public string s;
    }

    private static void Set(string key, object value)
    {
        Values[key] = value;
        Save();
    }

    private static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

    public static void SetInt(string key, int value) => Set(key, value);
    public static void SetFloat(string key, float value) => Set(key, value);
    public static void SetString(string key, string value) => Set(key, value ?? "");
    public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
    public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
    public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
    public static bool HasKey(string key) => Values.ContainsKey(key);

    public static void DeleteKey(string key)
    {
        if (Values.Remove(key)) Save();
    }

    public static void DeleteAll()
    {
        Values.Clear();
        Save();
    }

    public static void Save()
    {
        var stored = new Dictionary<string, Entry>();
        foreach (var kv in Values)
            stored[kv.Key] = kv.Value switch
            {
                int i => new Entry { type = "int", i = i },
                float f => new Entry { type = "float", f = f },
                _ => new Entry { type = "string", s = (string)kv.Value },
            };
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored, Formatting.Indented));
    }

    // Runtime.Reset: forget the in-memory values; the file is read again on next use.
    internal static void ClearCache()
    {
        values = null;
        loadedFrom = null;
    }
}
