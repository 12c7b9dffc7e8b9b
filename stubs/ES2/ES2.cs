// Stand-in for the save add-on (ES2): values kept in files under Application.persistentDataPath.
// A key is a file name, or "file?tag=name" for one tagged value inside a file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
    static (string path, string tag) Locate(string key)
    {
        int at = key.IndexOf("?tag=");
        string file = at < 0 ? key : key.Substring(0, at);
        string tag = at < 0 ? "" : key.Substring(at + 5);
        return (Path.Combine(Application.persistentDataPath, file), tag);
    }

    static JsonObject Read(string path)
    {
        return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new JsonObject() : new JsonObject();
    }

    static void Write(string key, object value)
    {
        var (path, tag) = Locate(key);
        JsonObject file = Read(path);
        // The stub writes each file as one JSON object keyed by tag, with the empty tag for a
        // plain key, where Easy Save 2 writes its own binary format.
        file[tag] = JsonSerializer.SerializeToNode(value);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllText(path, file.ToJsonString());
    }

    static T Read<T>(string key)
    {
        var (path, tag) = Locate(key);
        JsonNode node = Read(path)[tag];
        if (node == null) throw new KeyNotFoundException("ES2: no data saved under " + key);
        return node.Deserialize<T>();
    }

    public static bool Exists(string key)
    {
        var (path, tag) = Locate(key);
        return File.Exists(path) && (tag == "" || Read(path).ContainsKey(tag));
    }

    public static void Save<T>(T value, string key) { Write(key, value); }

    public static void Save<TKey, TValue>(Dictionary<TKey, TValue> value, string key) { Write(key, value); }

    public static void Save<T>(T[,] value, string key)
    {
        T[][] rows = new T[value.GetLength(0)][];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = new T[value.GetLength(1)];
            for (int j = 0; j < rows[i].Length; j++) rows[i][j] = value[i, j];
        }
        Write(key, rows);
    }

    public static T Load<T>(string key) { return Read<T>(key); }

    public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string key) { return Read<Dictionary<TKey, TValue>>(key); }

    public static T[,] Load2DArray<T>(string key)
    {
        T[][] rows = Read<T[][]>(key);
        T[,] value = new T[rows.Length, rows.Length == 0 ? 0 : rows[0].Length];
        for (int i = 0; i < rows.Length; i++)
            for (int j = 0; j < rows[i].Length; j++) value[i, j] = rows[i][j];
        return value;
    }
}
