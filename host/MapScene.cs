// Scene builder (to be filled).
public static class MapScene
{
    public static void Build() { }
}
