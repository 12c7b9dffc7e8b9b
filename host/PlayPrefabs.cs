// The play prefabs (to be filled).
using System.Collections.Generic;

public static class PlayPrefabs
{
    public static void AddTo(List<PooledObject> pool) { }
}
