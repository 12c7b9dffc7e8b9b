// Scene builder (to be filled).
public static class MainScene
{
    public static void Build() { }
}
