// The host's assets: blank placeholder sprites with sizes, and the prefabs that the pool copies.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Prefabs
{
    static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>Every pool entry the scripts pop from, made once per start.</summary>
    public static List<PooledObject> Pool { get; private set; }

    public static void Make()
    {
        sprites.Clear();
        Pool = new List<PooledObject>();
        PlayPrefabs.AddTo(Pool);
        MapPrefabs.AddTo(Pool);
    }

    /// <summary>A blank sprite of the given size in world units; one per name.</summary>
    public static Sprite Sprite(string name, float width = 1f, float height = 1f)
    {
        if (!sprites.TryGetValue(name, out Sprite s)) sprites[name] = s = new Sprite(name, width, height);
        return s;
    }

    public static void Add(List<PooledObject> pool, int number, GameObject prefab, int count = 1)
    {
        pool.Add(new PooledObject { poolItemNum = number, prefab = prefab, poolCount = count });
    }

    /// <summary>A new object under parent (a root for null), with the given components.</summary>
    public static GameObject Object(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A UI object (with a RectTransform) under parent.</summary>
    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        Type[] all = new Type[components.Length + 1];
        all[0] = typeof(RectTransform);
        components.CopyTo(all, 1);
        return Object(name, parent, all);
    }
}
