// The host: does the engine's part for this game and no more. It registers the four scenes,
// runs frames at 60 per second of game time, turns commands into touches and button presses,
// and prints the logged lines, the posted events and, on `show`, what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host : IListener
{
    readonly Action<string> write;
    bool listening;

    public Host(Action<string> write) { this.write = write; }

    /// <summary>Starts the game: a fresh engine, the save folder, the seed and the screen, then scene 0.</summary>
    public void Start(string dataDir, int seed = 0, int width = 1080, int height = 1920)
    {
        Engine.Reset();
        Engine.Logged += write;
        Application.persistentDataPath = dataDir;
        Application.isQuitting = false;
        UnityEngine.Random.InitState(seed);
        Screen.width = width;
        Screen.height = height;
        Prefabs.Make();
        Engine.RegisterScene(0, MainScene.Build);
        Engine.RegisterScene(1, PlayScene.Build);
        Engine.RegisterScene(2, ResultScene.Build);
        Engine.RegisterScene(3, MapScene.Build);
        listening = false;
        Engine.LoadSceneNow(0);
        Listen();
        Frames(1);
    }

    void Listen()
    {
        if (listening || GameManager.Instance == null) return;
        listening = true;
        foreach (EVENT_TYPE type in Enum.GetValues(typeof(EVENT_TYPE)))
            if (type != EVENT_TYPE.WATER_ANIMATE && type != EVENT_TYPE.FIRE_ANIMATE)
                GameManager.Instance.AddListener(type, this);
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        write("event: " + Event_Type + (Param == null ? "" : " " + Convert.ToString(Param, CultureInfo.InvariantCulture)));
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count && !Application.isQuitting; i++) Engine.Frame();
    }

    public void Wait(float seconds) { Frames(Mathf.RoundToInt(seconds * 60f)); }

    /// <summary>Runs one command line; false once the game quits.</summary>
    public bool Do(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        try
        {
            switch (words[0])
            {
                case "click": Click(words[1], words.Length > 2 ? words[2] : null); Frames(1); break;
                case "press": Input.Press(); Frames(1); break;
                case "release": Input.Release(); Frames(1); break;
                case "back": Input.Back(); Frames(1); break;
                case "swipe": Swipe(Number(words[1]), Number(words[2])); break;
                case "pinch": Pinch(Number(words[1])); break;
                case "wait": Wait(Number(words[1])); break;
                case "show": Show(); break;
                case "quit": return false;
                default: write("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            write("bad command: " + line.Trim());
        }
        return !Application.isQuitting;
    }

    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>A button press: the public method of that name on the scene's button targets
    /// (the scripts on UI objects), UIController first.</summary>
    public void Click(string method, string arg = null)
    {
        IEnumerable<MonoBehaviour> targets = Engine.SceneObjects()
            .Where(go => go.activeInHierarchy && go.transform is RectTransform)
            .SelectMany(go => go.GetComponents<MonoBehaviour>())
            .OrderBy(mb => mb is DigitalRubyShared.UIController ? 0 : 1);
        foreach (MonoBehaviour target in targets)
        {
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            object[] args = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            m.Invoke(target, args);
            return;
        }
        write("no button for: " + method);
    }

    /// <summary>A one-finger drag by (dx, dy) screen pixels over a few frames. The landmark list's
    /// drag events call LandmarkScroller.Scrolling: true in the first frame the finger moves (after
    /// the scroll view has moved its content), false in the frame it lifts.</summary>
    public void Swipe(float dx, float dy)
    {
        Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        const int steps = 10;
        List<LandmarkScroller> dragged = new List<LandmarkScroller>();
        for (int i = 0; i <= steps; i++)
        {
            Vector2 at = start + new Vector2(dx, dy) * (i / (float)steps);
            Input.SetTouches(new Touch { fingerId = 0, position = at, phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
            Frames(1);
            if (i != 1 || (dx == 0 && dy == 0)) continue;
            dragged.AddRange(Active<LandmarkScroller>());
            foreach (LandmarkScroller s in dragged) s.Scrolling(true);
        }
        Input.SetTouches();
        Frames(1);
        foreach (LandmarkScroller s in dragged) if (s) s.Scrolling(false);
    }

    /// <summary>A two-finger pinch that changes the fingers' distance by factor.</summary>
    public void Pinch(float factor)
    {
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        const float from = 200f;
        const int steps = 10;
        for (int i = 0; i <= steps; i++)
        {
            float half = (from + (from * factor - from) * (i / (float)steps)) / 2f;
            Input.SetTouches(
                new Touch { fingerId = 0, position = centre - new Vector2(half, 0), phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved },
                new Touch { fingerId = 1, position = centre + new Vector2(half, 0), phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
            Frames(1);
        }
        Input.SetTouches();
        Frames(1);
    }

    static IEnumerable<T> Active<T>()
    {
        return Engine.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToList();
    }

    /// <summary>What the screen shows: the scene, the active UI, the scene objects, the player and the score.</summary>
    public void Show()
    {
        foreach (string line in Screenshot()) write(line);
    }

    public List<string> Screenshot()
    {
        List<string> lines = new List<string> { "scene: " + SceneManager.GetActiveScene().buildIndex };
        List<GameObject> active = Engine.SceneObjects().Where(go => go.activeInHierarchy).ToList();
        foreach (var group in active.Where(go => go.transform is RectTransform)
                     .GroupBy(go => (go.transform.parent, go.name)))
        {
            GameObject first = group.First();
            string text = first.GetComponent<Text>() is Text t ? " \"" + t.text + "\""
                : first.GetComponent<Image>() is Image img && img.sprite != null ? " [" + img.sprite.name + "]" : null;
            if (text == null) continue;
            lines.Add("ui: " + first.name + text + (group.Count() > 1 ? " x" + group.Count() : ""));
        }
        foreach (var group in active.Where(go => !(go.transform is RectTransform) && go.GetComponent<Renderer>() != null)
                     .GroupBy(go => go.name))
            lines.Add("object: " + group.Key + (group.Count() > 1 ? " x" + group.Count() : ""));
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null) lines.Add("player: " + player.transform.position);
        if (GameManager.Instance != null) lines.Add("score: " + GameManager.Instance.score);
        return lines;
    }
}
