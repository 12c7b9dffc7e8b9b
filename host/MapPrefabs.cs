// The world map's prefabs (to be filled).
using System.Collections.Generic;

public static class MapPrefabs
{
    public static void AddTo(List<PooledObject> pool) { }
}
