using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>First-commit scripts on the bare engine stand-in, without the host's scenes.</summary>
public class EngineTests
{
    /// <summary>
    /// Keeps each event type it is told of in arrival order, so tests can compare it with an exact
    /// list.
    /// </summary>
    class Recorder : MonoBehaviour, IListener
    {
        public List<EVENT_TYPE> heard = new List<EVENT_TYPE>();
        public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null) { heard.Add(Event_Type); }
    }

    /// <summary>
    /// Returns the folder so a test can reset again and restart on the same saves; nothing here
    /// creates the folder.
    /// </summary>
    static string FreshEngine()
    {
        Engine.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "engine-test-" + Path.GetRandomFileName());
        Application.persistentDataPath = dir;
        return dir;
    }

    /// <summary>
    /// The object is made inactive first, so AddComponent does not pass the component to
    /// Engine.Activate before objectPool and objectPoolParent are set. The switch back on goes
    /// through Engine.ActiveChanged instead. The pool parent is a separate root object named
    /// "pool".
    /// </summary>
    static GameManager NewGameManager(params PooledObject[] pool)
    {
        GameObject go = new GameObject("GameManager");
        go.SetActive(false);
        GameManager gm = go.AddComponent<GameManager>();
        gm.objectPool.AddRange(pool);
        gm.objectPoolParent = new GameObject("pool").transform;
        go.SetActive(true);
        return gm;
    }

    /// <summary>
    /// The GameObject constructor adds T after its Transform, and Engine.MakeAsset receives the
    /// object from the callback and returns it.
    /// </summary>
    static GameObject Prefab<T>(string name) where T : Component
    {
        return Engine.MakeAsset(() => new GameObject(name, typeof(T)));
    }

    [Fact]
    public void FirstStartWritesDefaultsAndSecondStartReadsThemBack()
    {
        string dir = FreshEngine();
        GameManager first = NewGameManager();
        Assert.True(first.isSoundOn);
        Assert.Equal(1, first.userLevel);
        foreach (string key in new[] { "isSoundOn", "isMusicOn", "hiScore", "userLevel", "lastSelectedLevel", "isBabyVisible",
                     "haveNewLandmark", "isInfiniteModeAvailable", "isSignIn", "isNoAdsActive", "myFile.txt?tag=levelClearCount" })
            Assert.True(ES2.Exists(key), key);

        // These values differ from the defaults the first start wrote, so the second start proves
        // it reads saves rather than writing defaults again.
        ES2.Save(false, "isMusicOn");
        ES2.Save(7, "userLevel");
        ES2.Save(12000, "hiScore");

        // Resetting clears the persistentDataPath setting along with the engine, so the same
        // folder is set again before the second start.
        Engine.Reset();
        Application.persistentDataPath = dir;
        GameManager second = NewGameManager();
        Assert.NotSame(first, second);
        Assert.Same(second, GameManager.Instance);
        Assert.False(second.isMusicOn);
        Assert.Equal(7, second.userLevel);
        Assert.Equal(7, second.gameLevel);
        Assert.Equal(9999, second.HiScore);
    }

    [Fact]
    public void SecondGameManagerDestroysItselfAndKeepsTheFirst()
    {
        FreshEngine();
        GameManager first = NewGameManager();
        GameManager second = NewGameManager();
        // The overloaded == treats a destroyed object as null; Assert.Null would compare the plain
        // reference and fail.
        Assert.True(second == null);
        Assert.Same(first, GameManager.Instance);
    }

    [Fact]
    public void EventBusSkipsDestroyedListenersAndDropsThemOnSceneLoad()
    {
        FreshEngine();
        Engine.RegisterScene(0, () => { });
        GameManager gm = NewGameManager();
        Recorder kept = new GameObject("kept").AddComponent<Recorder>();
        // Sets keptOnLoad on kept's root so that it survives the scene load below.
        Object.DontDestroyOnLoad(kept.gameObject);
        Recorder gone = new GameObject("gone").AddComponent<Recorder>();
        gm.AddListener(EVENT_TYPE.CLICK, kept);
        gm.AddListener(EVENT_TYPE.CLICK, gone);
        gm.AddListener(EVENT_TYPE.JUMP, gone);

        // gone's two registrations stay in the table, so the post must skip a destroyed listener
        // rather than call it.
        Object.DestroyImmediate(gone.gameObject);
        gm.PostNotification(EVENT_TYPE.CLICK, gm);
        Assert.Equal(new[] { EVENT_TYPE.CLICK }, kept.heard);
        Assert.Empty(gone.heard);

        // After the load, the private Listeners table is read by reflection: JUMP had only gone
        // and has lost its key, and CLICK holds only kept.
        Engine.LoadSceneNow(0);
        var listeners = (Dictionary<EVENT_TYPE, List<IListener>>)typeof(GameManager)
            .GetField("Listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gm);
        Assert.Equal(new[] { EVENT_TYPE.CLICK }, listeners.Keys);
        Assert.Equal(new IListener[] { kept }, listeners[EVENT_TYPE.CLICK]);
    }

    [Fact]
    public void PoolHandsBackWhatWasPushedAndRefusesUnknownNumbers()
    {
        FreshEngine();
        GameObject prefab = Prefab<SpriteRenderer>("tile");
        GameManager gm = NewGameManager(new PooledObject { poolItemNum = 3, prefab = prefab, poolCount = 1 });

        GameObject item = gm.PopFromPool(3);
        Assert.False(item.activeSelf);
        Assert.NotSame(prefab, item);
        // The pool's single object is already taken by item, so extra must be a different object.
        GameObject extra = gm.PopFromPool(3);
        Assert.NotSame(item, extra);

        // Pushing back parents item under the given transform and leaves it inactive, and the next
        // pop returns that same object.
        Assert.True(gm.PushToPool(3, item, gm.objectPoolParent));
        Assert.False(item.activeSelf);
        Assert.Same(gm.objectPoolParent, item.transform.parent);
        Assert.Same(item, gm.PopFromPool(3));

        // Number 99 has no pool entry: popping gives null and pushing gives false.
        Assert.Null(gm.PopFromPool(99));
        Assert.False(gm.PushToPool(99, extra));
    }

    [Fact]
    public void PlayerShootsAPooledFrogThatFliesUpAndReturnsAfterItsLifetime()
    {
        FreshEngine();
        GameObject frogPrefab = Engine.MakeAsset(() =>
        {
            GameObject go = new GameObject("Frog", typeof(SpriteRenderer));
            FrogMove move = go.AddComponent<FrogMove>();
            move.poolItemNum = 5;
            move.moveSpeed = 10f;
            move.lifeTime = 1f;
            return go;
        });
        GameManager gm = NewGameManager(new PooledObject { poolItemNum = 5, prefab = frogPrefab, poolCount = 1 });
        Player player = new GameObject("Player").AddComponent<Player>();
        player.frogNum = 5;
        // The frog should appear one unit above the player, at (2, 4).
        player.transform.position = new Vector3(2f, 3f, 0f);

        Input.Press();
        Engine.Frame();
        Input.Release();
        GameObject frog = GameObject.Find("Frog");
        Assert.NotNull(frog);
        Assert.Equal(2f, frog.transform.position.x, 3);
        Assert.Equal(4f, frog.transform.position.y, 3);

        // The expected height treats 30 frames as 0.5 s: 4 + 10 × 0.5 = 9, checked to one decimal
        // place.
        for (int i = 0; i < 30; i++) Engine.Frame();
        Assert.True(frog.activeSelf);
        Assert.Equal(4f + 10f * 0.5f, frog.transform.position.y, 1);

        // After 65 frames in all, about 1.08 s, the 1 s lifeTime is over. The frog is back in the
        // pool under the GameManager's own transform, not objectPoolParent.
        for (int i = 0; i < 35; i++) Engine.Frame();
        Assert.False(frog.activeSelf);
        Assert.Same(gm.transform, frog.transform.parent);
        Assert.Same(frog, gm.PopFromPool(5));
    }
}
