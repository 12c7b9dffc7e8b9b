// Scene 1, the play scene: the camera, the love scene (LovingFrog with its hearts, kissing frogs,
// gradient and tadpoles) and PlaySceneController, which pops the frogs, grounds, water, back layers
// and items from the pool (host/PlayPrefabs.cs).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the play scene's objects: a main camera, a LovingFrog filled with sprite children and
/// frame arrays, and a PlaySceneController wired to both. Every sprite comes from Prefabs.Sprite,
/// which keeps one sprite per name, so children that use the same sprite name (both hearts use
/// "heart") share one Sprite.
/// </summary>
public static class PlayScene
{
    public static void Build()
    {
        // The camera sits at z -10, behind the sprites, which all stay at z 0.
        GameObject camera = Prefabs.Object("Main Camera", null);
        camera.transform.position = new Vector3(0, 0, -10);
        LovingFrog love = BuildLove();
        PlaySceneController play = Prefabs.Object("PlaySceneController", null, typeof(PlaySceneController)).GetComponent<PlaySceneController>();
        play.maxJumpForce = PlayPrefabs.MaxJumpForce;
        play.gameCamera = camera;
        play.animationScript = love;
    }

    static GameObject Sprite(string name, Transform parent, string sprite, float w, float h, Vector3 at)
    {
        GameObject go = Prefabs.Object(name, parent, typeof(SpriteRenderer));
        go.GetComponent<SpriteRenderer>().sprite = Prefabs.Sprite(sprite, w, h);
        go.transform.localPosition = at;
        return go;
    }

    static Sprite[] Frames(string name, int count, float w, float h)
    {
        Sprite[] list = new Sprite[count];
        // Frame names are the base name plus an index, so Frames("kissingFrogs", 3, 40, 24) asks
        // for kissingFrogs0, kissingFrogs1 and kissingFrogs2; a name already made keeps its first
        // size.
        for (int i = 0; i < count; i++) list[i] = Prefabs.Sprite(name + i, w, h);
        return list;
    }

    static LovingFrog BuildLove()
    {
        GameObject root = Prefabs.Object("LovingFrog", null, typeof(LovingFrog));
        LovingFrog love = root.GetComponent<LovingFrog>();
        Transform t = root.transform;
        // The count comes from the array LovingFrog already holds; each slot gets its own object
        // showing frame popHeart0.
        for (int i = 0; i < love.popHearts.Length; i++) love.popHearts[i] = Sprite("PopHeart", t, "popHeart0", 6, 6, Vector3.zero);
        love.popHeartSprite = Frames("popHeart", 4, 6, 6);
        love.heartOne = Sprite("HeartOne", t, "heart", 40, 40, new Vector3(0, 0, 0));
        love.heartTwo = Sprite("HeartTwo", t, "heart", 40, 40, new Vector3(0, 0, 0));
        love.gradient = Sprite("Gradient", t, "gradient", 400, 240, Vector3.zero);
        love.matingFrogs = Sprite("MatingFrogs", t, "matingFrogs", 40, 24, Vector3.zero);
        love.kissingFrogs = Sprite("KissingFrogs", t, "kissingFrogs0", 40, 24, Vector3.zero);
        love.kissingFrogsSprites = Frames("kissingFrogs", 3, 40, 24);
        love.tadpoleSprites = new List<Sprite>(Frames("tadpole", 3, 8, 4));
        love.tadpoleStartingPos = new Vector3(-140, -20, 0);
        love.tadpoleEndingPos = new Vector3(140, -20, 0);
        // Adds three tadpole groups, each with two tadpoles at local offsets (0,0) and (10,4), so
        // six entries join eachTadpoles, group by group.
        for (int i = 0; i < 3; i++)
        {
            GameObject group = Prefabs.Object("Tadpoles", t);
            // This sets the world position after parenting, unlike the local positions the sprites
            // get.
            group.transform.position = love.tadpoleStartingPos;
            love.tadpoles.Add(group);
            for (int j = 0; j < 2; j++) love.eachTadpoles.Add(Sprite("Tadpole", group.transform, "tadpole0", 8, 4, new Vector3(j * 10, j * 4, 0)));
        }
        return love;
    }
}
