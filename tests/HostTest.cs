using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>What the tests that drive the host share: a fresh save folder, starting the host,
/// running its commands, and aiming jumps by where the grounds lie, as a player reads the screen.</summary>
public abstract class HostTest
{
    protected readonly List<string> lines = new List<string>();
    protected readonly string dir;
    protected Host host;

    protected HostTest()
    {
        dir = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Path.GetRandomFileName());
        // The services' test settings are static: every test starts from the ordinary answers.
        Advertisement.NextResult = ShowResult.Finished;
        Advertisement.Available = true;
        Store.PayNext = false;
    }

    /// <summary>Starts at the main screen. Saved first, as an earlier run would have: a level above 1
    /// with the earlier levels cleared once, then what saved saves.</summary>
    protected void Start(int level = 1, int seed = 0, Action saved = null, string folder = null, int width = 1080, int height = 1920)
    {
        string data = folder ?? dir;
        Application.persistentDataPath = data;
        if (level > 1)
        {
            ES2.Save(level, "userLevel");
            Dictionary<int, int> cleared = new Dictionary<int, int>();
            for (int i = 1; i < level; i++) cleared[i] = 1;
            ES2.Save(cleared, "myFile.txt?tag=levelClearCount");
        }
        saved?.Invoke();
        host = new Host(lines.Add);
        host.Start(data, seed, width, height);
        host.Do("wait 0.5");
    }

    /// <summary>Runs the commands and returns the lines printed meanwhile.</summary>
    protected List<string> Do(params string[] commands)
    {
        lines.Clear();
        foreach (string command in commands) host.Do(command);
        return new List<string>(lines);
    }

    protected List<string> Screen() { return host.Screenshot(); }

    protected static GameObject Player { get { return GameObject.FindWithTag("Player"); } }

    protected static float Left(GameObject go) { return go.transform.position.x - go.GetComponent<Renderer>().bounds.size.x / 2; }

    protected static float Top(GameObject go) { return go.transform.position.y + go.GetComponent<Renderer>().bounds.size.y / 2; }

    /// <summary>The nearest ground ahead of the player.</summary>
    protected static GameObject Next()
    {
        float px = Player.transform.position.x + PlayPrefabs.FrogWidth / 2;
        return GameObject.FindGameObjectsWithTag("Ground").Where(g => Left(g) > px).OrderBy(g => g.transform.position.x).First();
    }

    /// <summary>How far the ground scrolls during a jump of charge c that lands dh higher (the
    /// host's gravity, jump force and scroll speed, in the physics' fixed steps).</summary>
    protected static float Reach(float c, float dh)
    {
        float v = PlayPrefabs.MaxJumpForce * c + 100, s = Math.Min(150 * c + 10, 150), y = 0, x = 0, dt = 0.02f;
        do { v -= PlayPrefabs.Gravity * dt; y += v * dt; x += s * dt; } while ((v > 0 || y > dh) && y > -200);
        return x;
    }

    static readonly string[] Ends = { "event: STOP", "event: LANDING", "event: SUCCESS", "event: DIE" };

    /// <summary>Charges for as many frames as bring the player nearest x, landing on top, lets go,
    /// waits until the player stops, lands, falls or dies, and 0.1 s more.</summary>
    protected List<string> JumpTo(float x, float top)
    {
        Vector3 p = Player.transform.position;
        float dh = top + PlayPrefabs.FrogHeight / 2 - p.y;
        int frames = Enumerable.Range(0, 40).OrderBy(n => Math.Abs(Reach(Math.Min(1, (n + 1) * 1.55f / 60), dh) - (x - p.x))).First();
        List<string> heard = Do("press", "wait " + (frames / 60f).ToString(CultureInfo.InvariantCulture), "release");
        for (int i = 0; i < 80 && !heard.Any(l => Ends.Contains(l) || l.StartsWith("event: FALL")); i++) heard.AddRange(Do("wait 0.05"));
        heard.AddRange(Do("wait 0.1"));
        return heard;
    }

    /// <summary>Jumps onto the middle of a ground (where its item spot is, clear of obstacles).</summary>
    protected List<string> JumpOnto(GameObject ground) { return JumpTo(ground.transform.position.x, Top(ground)); }
}
