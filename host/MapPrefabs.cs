// The world map's pool prefabs: -4 a fog tile (tag Fog) over every unclaimed or sea cell, -5 a baby
// tile on every claimed cell. Both are UI images that go back to the pool on CLEAR_SCENE.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class MapPrefabs
{
    public const int Fog = -4, Baby = -5;

    public static void AddTo(List<PooledObject> pool)
    {
        Prefabs.Add(pool, Fog, Tile("Fog", Fog, "Fog"), 64);
        Prefabs.Add(pool, Baby, Tile("Baby", Baby, "Untagged"), 16);
    }

    static GameObject Tile(string name, int number, string tag)
    {
        return Engine.MakeAsset(() =>
        {
            GameObject go = Prefabs.Ui(name, null, typeof(Image), typeof(UIPrefabController));
            go.tag = tag;
            go.GetComponent<Image>().sprite = Prefabs.Sprite(name.ToLowerInvariant(), 35f, 35f);
            go.GetComponent<UIPrefabController>().poolItemNum = number;
            return go;
        });
    }
}
