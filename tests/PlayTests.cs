using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The play scene (J4-J11, J20) driven through the host's commands; jumps are aimed by
/// reading where the next ground lies, as a player looks at the screen.</summary>
public class PlayTests
{
    readonly List<string> lines = new List<string>();
    readonly string dir = Path.Combine(Path.GetTempPath(), "play-test-" + Path.GetRandomFileName());
    Host host;

    /// <summary>Starts at the main screen; a level above 1 is saved first, with the earlier levels played.</summary>
    void Start(int level = 1, int seed = 1)
    {
        if (level > 1)
        {
            Application.persistentDataPath = dir;
            ES2.Save(level, "userLevel");
            Dictionary<int, int> played = new Dictionary<int, int>();
            for (int i = 1; i < level; i++) played[i] = 1;
            ES2.Save(played, "myFile.txt?tag=levelClearCount");
        }
        host = new Host(lines.Add);
        host.Start(dir, seed);
        Do("wait 0.5");
    }

    List<string> Do(params string[] commands)
    {
        int from = lines.Count;
        foreach (string c in commands) host.Do(c);
        return lines.Skip(from).ToList();
    }

    static string Wait(float seconds) { return "wait " + seconds.ToString(CultureInfo.InvariantCulture); }

    static GameObject Player { get { return GameObject.FindWithTag("Player"); } }

    /// <summary>How far the ground scrolls during a jump of charge c that lands dh higher (the
    /// host's gravity, jump force and scroll speed, in the physics' fixed steps).</summary>
    static float Reach(float c, float dh)
    {
        float v = PlayPrefabs.MaxJumpForce * c + 100, s = Math.Min(150 * c + 10, 150), y = 0, x = 0, dt = 0.02f;
        do { v -= PlayPrefabs.Gravity * dt; y += v * dt; x += s * dt; } while ((v > 0 || y > dh) && y > -200);
        return x;
    }

    /// <summary>Charges for as many frames as bring the player nearest x, landing on top, lets go
    /// and waits until the player lands, falls or dies.</summary>
    List<string> JumpTo(float x, float top)
    {
        Vector3 p = Player.transform.position;
        float dh = top + PlayPrefabs.FrogHeight / 2 - p.y;
        int frames = Enumerable.Range(0, 40).OrderBy(n => Math.Abs(Reach(Math.Min(1, (n + 1) * 1.55f / 60), dh) - (x - p.x))).First();
        List<string> heard = Do("press", Wait(frames / 60f), "release");
        for (int i = 0; i < 80 && !heard.Any(l => l == "event: STOP" || l.StartsWith("event: FALL")); i++) heard.AddRange(Do("wait 0.05"));
        heard.AddRange(Do("wait 0.1"));
        return heard;
    }

    /// <summary>The grounds ahead of the player, nearest first.</summary>
    static List<GameObject> Ahead()
    {
        float px = Player.transform.position.x + PlayPrefabs.FrogWidth / 2;
        return GameObject.FindGameObjectsWithTag("Ground").Where(g => Left(g) > px).OrderBy(g => g.transform.position.x).ToList();
    }

    static float Left(GameObject go) { return go.transform.position.x - go.GetComponent<Renderer>().bounds.size.x / 2; }

    static float Top(GameObject go) { return go.transform.position.y + go.GetComponent<Renderer>().bounds.size.y / 2; }

    /// <summary>Jumps onto the middle of a ground (where its item spot is, clear of obstacles).</summary>
    List<string> JumpOnto(GameObject ground) { return JumpTo(ground.transform.position.x, Top(ground)); }

    List<string> JumpOntoAmy()
    {
        GameObject amy = GameObject.FindWithTag("Amy");
        return JumpTo(amy.transform.position.x, amy.transform.position.y + PlayPrefabs.FrogHeight / 2);
    }

    List<string> Screen() { return host.Screenshot(); }

    [Fact]
    public void LandingOnAmyClearsTheLevelWithTheLoveSceneRewardAndLandmark()
    {
        Start();
        List<string> heard = Do("click GoPlayScene", "wait 0.5", "click TutorialNext", "back", "wait 4");
        heard.AddRange(JumpOntoAmy());
        heard.AddRange(Do("wait 5.5", "click SkipKissing", "wait 2"));
        Assert.Contains("ui: GetBabyNumber \"   #   2   Tiles\"", Screen());
        heard.AddRange(Do("click EndGetBaby"));
        Assert.Contains("ui: LandmarkName \"Statue   of   Liberty\"", Screen());
        heard.AddRange(Do("click CloseNewLandmark", "click EndGetBaby", "wait 1"));
        File.WriteAllLines("/tmp/h2out.txt", lines);
        foreach (string e in new[] { "SHOW_TUTORIAL_IN_PLAY", "BILLY_IS_COMING", "READY_TO_START", "AMY_APPEAR", "HIT_TO_FROG", "SUCCESS", "KISS_START",
                     "SKIP_KISSING", "SHOW_GET_BABY", "GET_NEW_LANDMARK", "END_NEW_LANDMARK", "GAME_OVER SUCCESS" })
            Assert.Contains("event: " + e, heard);
        foreach (string sound in new[] { "sound: jumpShortLongClip", "sound: hitToFrogClip", "sound: miniHeartPoppingClip", "music: kissingFrogsClip", "sound: achievementClip" })
            Assert.Contains(sound, heard);
        Assert.Contains("ui: LevelStatus \"CLEARED!\"", Screen());
        Assert.Equal(2, ES2.Load<int>("userLevel"));
    }
}
