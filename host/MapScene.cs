// Scene 3, the world map: MapSceneController, which opens the map on the persistent canvas (the
// map itself, its tiles and buttons belong to the canvas built in scene 0).
public static class MapScene
{
    public static void Build()
    {
        Prefabs.Object("MapSceneController", null, typeof(MapSceneController));
    }
}
