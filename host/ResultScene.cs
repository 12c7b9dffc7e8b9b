// Scene 2, the result screen: GameOverSceneController with the labels it shows for each result
// (sprites in the scene). The back objects and frogs come from the pool, the buttons and texts
// from the persistent canvas.
using UnityEngine;

public static class ResultScene
{
    public static void Build()
    {
        GameObject go = Prefabs.Object("GameOverSceneController", null, typeof(GameOverSceneController));
        GameOverSceneController result = go.GetComponent<GameOverSceneController>();
        result.labelSuccess = Sign("LabelSuccess", go.transform, 120f, 30f);
        result.labelFailed = Sign("LabelFailed", go.transform, 120f, 30f);
        result.labelGameOver = Sign("LabelGameOver", go.transform, 120f, 30f);
        result.labelAnotherLove = Sign("LabelAnotherLove", go.transform, 120f, 30f);
        result.infiniteModeText = Sign("InfiniteModeText", go.transform, 120f, 20f);
        result.heartMini = Sign("HeartMini", go.transform, 10f, 10f);
        result.threeDots = Sign("ThreeDots", go.transform, 20f, 5f);
    }

    static GameObject Sign(string name, Transform parent, float width, float height)
    {
        GameObject go = Prefabs.Object(name, parent, typeof(SpriteRenderer));
        go.transform.localPosition = new Vector3(0f, 60f, 0f);
        go.GetComponent<SpriteRenderer>().sprite = Prefabs.Sprite(char.ToLowerInvariant(name[0]) + name.Substring(1), width, height);
        return go;
    }
}
