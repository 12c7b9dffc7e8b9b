// Scene builder (to be filled).
public static class ResultScene
{
    public static void Build() { }
}
