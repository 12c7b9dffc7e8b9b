// Scene builder (to be filled).
public static class PlayScene
{
    public static void Build() { }
}
