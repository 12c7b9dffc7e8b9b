/*
 * Plays the play scene through the host's commands and aims each jump from the live positions of
 * objects tagged Ground and Amy, so every run follows the level its seed built. Water finds the
 * next wide gap ahead of the player. Fall hops until such a gap is near, then jumps into it.
 * ReachAmy hops until Amy is within a distance band and then lands on her. HopWatch, attached to
 * Amy at run time, records her hop lengths. Start takes the level and then the seed, and the tests
 * check the events, sounds and screen lines that each run produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The play scene (J4-J11, J20) driven through the host's commands; jumps are aimed by
/// reading where the next ground lies, as a player looks at the screen.</summary>
public class PlayTests : HostTest
{
    /// <summary>The middle of the first stretch of water ahead at least minWidth wide, and the top of the ground after it.</summary>
    static (float x, float top) Water(float minWidth)
    {
        // Ground pieces are sorted left to right, so neighbours in the list are neighbours on
        // screen.
        List<GameObject> all = GameObject.FindGameObjectsWithTag("Ground").OrderBy(g => g.transform.position.x).ToList();
        for (int i = 1; i < all.Count; i++)
        {
            // A piece's right edge is its left edge plus its renderer's width.
            float right = Left(all[i - 1]) + all[i - 1].GetComponent<Renderer>().bounds.size.x;
            // A gap counts only if it begins ahead of the player, and the target is its midpoint.
            // For example, edges at 100 and 140 make a gap of 40, which meets a minimum of 24 and
            // gives x = 120.
            if (right > Player.transform.position.x && Left(all[i]) - right >= minWidth) return ((right + Left(all[i])) / 2, Top(all[i]));
        }
        // float.MaxValue means no gap qualifies, so a caller testing x > 150 keeps hopping.
        return (float.MaxValue, 0);
    }

    /// <summary>Jumps ground to ground until water lies near, then into it, and waits for the result.</summary>
    List<string> Fall()
    {
        List<string> heard = new List<string>();
        // Hops at most six times while the nearest 24-wide gap still lies beyond x = 150. Water is
        // called again on each pass because the ground moves on.
        for (int i = 0; i < 6 && Water(24).x > 150; i++) heard.AddRange(JumpOnto(Next()));
        // Aims at the gap's middle at the height of the ground beyond it, so the frog comes down
        // in the water.
        heard.AddRange(JumpTo(Water(24).x, Water(24).top));
        heard.AddRange(Do("wait 1"));
        return heard;
    }

    List<string> JumpOntoAmy()
    {
        GameObject amy = GameObject.FindWithTag("Amy");
        // Amy's centre raised by half a frog's height targets her top.
        return JumpTo(amy.transform.position.x, amy.transform.position.y + PlayPrefabs.FrogHeight / 2);
    }

    /// <summary>
    /// The play scene is build index 1.
    /// </summary>
    static bool Playing { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1; } }

    /// <summary>Jumps ground to ground until Amy is within reach, waits while she hops and lands on her.</summary>
    List<string> ReachAmy()
    {
        List<string> heard = new List<string>();
        // Up to ten rounds, ending early once play has left scene 1 or SUCCESS has been heard.
        for (int i = 0; i < 10 && Playing && !heard.Contains("event: SUCCESS"); i++)
        {
            GameObject amy = GameObject.FindWithTag("Amy");
            // With no Amy, dx is 0, which is below 40, so the player just hops on.
            float dx = amy == null ? 0 : amy.transform.position.x - Player.transform.position.x;
            // The player only jumps for Amy when she is 40 to 260 ahead. Closer or farther, the
            // player hops to the next ground and looks again.
            if (dx < 40 || dx > 260) { heard.AddRange(JumpOnto(Next())); continue; }
            // Waits in 0.05-second steps, at most 40 of them (two seconds), while Amy is mid-hop,
            // so the aim uses where she comes to rest.
            for (int j = 0; j < 40 && amy.GetComponent<AmyController>().isJumping; j++) heard.AddRange(Do("wait 0.05"));
            heard.AddRange(JumpOntoAmy());
        }
        return heard;
    }

    /// <summary>How far Amy moves, against the ground nearest her at the take-off, in each hop.</summary>
    class HopWatch : MonoBehaviour
    {
        /// <summary>
        /// One entry per completed hop: the landing offset minus the take-off offset.
        /// </summary>
        public readonly List<float> hops = new List<float>();
        /// <summary>
        /// The ground nearest Amy at take-off. The landing is measured against the same piece.
        /// </summary>
        GameObject ground;
        /// <summary>
        /// Amy's x offset from that ground at take-off.
        /// </summary>
        float from;
        /// <summary>
        /// The last isJumping value seen. It starts false, so a watch added mid-hop treats the
        /// first frame as a take-off.
        /// </summary>
        bool jumping;

        void FixedUpdate()
        {
            // Acts only when isJumping changes.
            if (GetComponent<AmyController>().isJumping == jumping) return;
            jumping = !jumping;
            // At take-off, picks the ground piece whose x is closest to Amy's.
            if (jumping) ground = GameObject.FindGameObjectsWithTag("Ground").OrderBy(g => Mathf.Abs(g.transform.position.x - transform.position.x)).First();
            // Example: a take-off 10 from the ground and a landing 210 from it record a hop of
            // 200.
            float x = transform.position.x - ground.transform.position.x;
            if (jumping) from = x;
            else hops.Add(x - from);
        }
    }

    /// <summary>
    /// Level 1 with seed 1: the first jump lands on Amy. The run then goes through the kiss, a
    /// two-tile reward and the first landmark. It ends cleared, with userLevel advanced and Replay
    /// offering the next level.
    /// </summary>
    [Fact]
    public void LandingOnAmyClearsTheLevelWithTheLoveSceneRewardAndLandmark()
    {
        Start(seed: 1);
        // The first visit opens the tutorial. TutorialNext and then back close it, and the
        // 4-second wait lets the intro events run.
        List<string> heard = Do("click GoPlayScene", "wait 0.5", "click TutorialNext", "back", "wait 4");
        heard.AddRange(JumpOntoAmy());
        // 5.5 seconds of the kiss, then a skip and 2 seconds to reach the baby reward.
        heard.AddRange(Do("wait 5.5", "click SkipKissing", "wait 2"));
        Assert.Contains("ui: GetBabyNumber \"   #   2   Tiles\"", Screen());
        heard.AddRange(Do("click EndGetBaby"));
        Assert.Contains("ui: LandmarkName \"Statue   of   Liberty\"", Screen());
        // The landmark window sits between two EndGetBaby taps. The second tap ends the game with
        // SUCCESS.
        heard.AddRange(Do("click CloseNewLandmark", "click EndGetBaby", "wait 1"));
        foreach (string e in new[] { "SHOW_TUTORIAL_IN_PLAY", "BILLY_IS_COMING", "READY_TO_START", "AMY_APPEAR", "HIT_TO_FROG", "SUCCESS", "KISS_START",
                     "SKIP_KISSING", "SHOW_GET_BABY", "GET_NEW_LANDMARK", "END_NEW_LANDMARK", "GAME_OVER SUCCESS" })
            Assert.Contains("event: " + e, heard);
        foreach (string sound in new[] { "sound: jumpShortLongClip", "sound: hitToFrogClip", "sound: miniHeartPoppingClip", "music: kissingFrogsClip", "sound: achievementClip" })
            Assert.Contains(sound, heard);
        Assert.Contains("ui: LevelStatus \"CLEARED!\"", Screen());
        Assert.Equal(2, ES2.Load<int>("userLevel"));
        Assert.Contains("ui: ReplayButton [nextLevel]", Screen());
        // Replay after a clear starts level 2, the level userLevel was raised to.
        Assert.Contains("event: GO_PLAY", Do("click Replay", "wait 1"));
        Assert.Equal(2, GameManager.Instance.gameLevel);

        // Amy hops at most 230 ahead; where no ground within that passes, she stays put (seed 19
        // brings her to a wider gap on level 4).
        Start(4, 19);
        Do("click GoPlayScene", "wait 4");
        HopWatch watch = null;
        // Hops up to ten times while play lasts and the player exists. HopWatch is attached the
        // first time Amy is found.
        for (int i = 0; i < 10 && Playing && Player != null; i++)
        {
            GameObject amy = GameObject.FindWithTag("Amy");
            if (amy != null && watch == null) watch = amy.AddComponent<HopWatch>();
            JumpOnto(Next());
        }
        // Fails if Amy never appeared or never finished a hop. Each hop must stay under 235.
        Assert.NotEmpty(watch.hops);
        Assert.All(watch.hops, hop => Assert.True(hop < 235, hop.ToString()));
    }

    /// <summary>
    /// Level 1 opens with a two-page tutorial. One short jump, 70 ahead at height -42, scores.
    /// Level 2 skips the tutorial, and a jump into water ends the run with the fall result.
    /// </summary>
    [Fact]
    public void FirstLevelOpensWithTutorialAndChaserThenJumpsScoreAndAShortJumpFalls()
    {
        Start(seed: 1);
        List<string> heard = Do("click GoPlayScene", "wait 0.5");
        Assert.Contains("ui: TutorialPage1 [tutorialPage1]", Screen());
        heard.AddRange(Do("click TutorialNext"));
        Assert.Contains("ui: TutorialPage2 [tutorialPage2]", Screen());
        heard.AddRange(Do("back", "wait 4"));
        // The target is relative to the player's current x but uses an absolute height.
        heard.AddRange(JumpTo(Player.transform.position.x + 70, -42));
        Assert.True(GameManager.Instance.score > 0);
        foreach (string e in new[] { "SHOW_TUTORIAL_IN_PLAY", "BILLY_IS_COMING", "READY_TO_START", "JUMP_SOUND 1", "STOP", "LANDING", "GET_SCORE" })
            Assert.Contains("event: " + e, heard);
        foreach (string sound in new[] { "music: playingClip", "sound: jumpShortClip", "sound: jumpDefaultClip", "sound: landingClip" })
            Assert.Contains(sound, heard);

        Start(2, 1);
        heard = Do("click GoPlayScene", "wait 4");
        Assert.DoesNotContain("event: SHOW_TUTORIAL_IN_PLAY", heard);
        heard.AddRange(Fall());
        foreach (string e in new[] { "FALL", "GAME_OVER FALL", "GO_RESULT", "RESULT_FALL" })
            Assert.Contains("event: " + e, heard);
        Assert.Contains("ui: LevelStatus \"TRY   AGAIN..\"", Screen());
    }

    /// <summary>
    /// After one hop the player stands still for 4 seconds. The chaser catches him, and scene 2
    /// shows the other-love label.
    /// </summary>
    [Fact]
    public void StandingStillLetsTheChaserCatchThePlayer()
    {
        Start(2, 1);
        Do("click GoPlayScene", "wait 4");
        List<string> heard = JumpOnto(Next());
        heard.AddRange(Do("wait 4"));
        foreach (string e in new[] { "BILLY_TO_ALEX", "SHOW_BILLY_LOVING", "GAME_OVER BILLY_TO_ALEX", "RESULT_BILLY" })
            Assert.Contains("event: " + e, heard);
        Assert.Contains("scene: 2", Screen());
        Assert.Contains("object: LabelAnotherLove", Screen());
    }

    [Fact]
    public void PauseStopsTimeResumeGoesOnAndQuitReturnsToMain()
    {
        Start(2, 1);
        // The press held for 0.3 seconds and its release start a jump. Pause comes 0.2 seconds
        // later, while the frog is still airborne.
        Do("click GoPlayScene", "wait 4", "press", "wait 0.3", "release", "wait 0.2", "click Pause");
        float y = Player.transform.position.y;
        Assert.DoesNotContain(Do("wait 1"), l => l.StartsWith("event"));
        // With timeScale at 0, the airborne player's y stays fixed for the whole second, and no
        // event is raised.
        Assert.Equal(y, Player.transform.position.y);
        Assert.Equal(0, Time.timeScale);
        // After Resume, the suspended jump finishes and STOP is heard.
        Assert.Contains("event: STOP", Do("click Resume", "wait 2"));
        Assert.Contains("event: GO_MAIN", Do("click Pause", "click QuitGame", "wait 1"));
        List<string> heard = Do("click GoPlayScene", "wait 1", "press", "release", "wait 1");
        // Within this second entry's first second, no BILLY_IS_COMING is heard. A tap without a
        // hold gives JUMP_SOUND 0.
        Assert.DoesNotContain("event: BILLY_IS_COMING", heard);
        Assert.Contains("event: JUMP_SOUND 0", heard);
    }

    /// <summary>
    /// Replay restarts the same level 2 in scene 1. Both back and OutResultScene leave the result
    /// screen for main.
    /// </summary>
    [Fact]
    public void ResultScreenReplaysTheLevelAndLeavesForMain()
    {
        Start(2, 1);
        Do("click GoPlayScene", "wait 4");
        Fall();
        Assert.Contains("event: GO_PLAY", Do("click Replay", "wait 1"));
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(2, GameManager.Instance.gameLevel);
        Assert.Contains("event: GAME_OVER FALL", Fall());
        Assert.Contains("event: GO_MAIN", Do("back", "wait 1"));
        Do("click GoPlayScene", "wait 1");
        Assert.Contains("event: GAME_OVER FALL", Fall());
        Assert.Contains("event: GO_MAIN", Do("click OutResultScene", "wait 1"));
    }

    /// <summary>
    /// At userLevel 1 the infinite mode shows the locked window, which back closes. From level 6
    /// one hop beats the stored hi score: the label matches the score and shows New. The fall then
    /// reports the score and saves it.
    /// </summary>
    [Fact]
    public void InfiniteModeIsLockedBelowLevelSixThenScoresPastTheHiScore()
    {
        Start(seed: 1);
        Do("click PlayInfiniteMode");
        Assert.Contains("ui: InfiniteModeLocked [infiniteModeLocked]", Screen());
        Do("back");
        Assert.DoesNotContain("ui: InfiniteModeLocked [infiniteModeLocked]", Screen());
        Start(6, 1);
        List<string> heard = Do("click PlayInfiniteMode", "wait 1");
        heard.AddRange(JumpOnto(Next()));
        string score = GameManager.Instance.score.ToString();
        Assert.NotEqual("0", score);
        Assert.Contains("ui: Score \"" + score + "\"", Screen());
        Assert.Contains("ui: HiScore \"" + score + "\"", Screen());
        Assert.Contains("ui: New [new]", Screen());
        heard.AddRange(Fall());
        foreach (string e in new[] { "INFINITE_MODE", "GAME_OVER FALL", "REPORT_SCORE", "RESULT_INFINITE" })
            Assert.Contains("event: " + e, heard);
        Assert.Contains("ui: HiScore \"" + score + "\"", Screen());
        Assert.Equal(score, ES2.Load<int>("hiScore").ToString());
    }

    /// <summary>
    /// Level 6 with seed 2 shows the tutorial and a WingItem on one ground piece. Getting the wing
    /// allows one mid-air jump, and landing on an obstacle kills the frog.
    /// </summary>
    [Fact]
    public void FromLevelSixAWingGivesOneMidAirJumpAndAnObstacleKills()
    {
        Start(6, 2);
        Assert.Contains("event: SHOW_TUTORIAL_IN_PLAY", Do("click GoPlayScene", "wait 0.5"));
        Do("click TutorialNext", "back", "wait 4");
        GameObject item = GameObject.Find("WingItem");
        // Lands on the ground piece carrying the wing, the one within 1 unit of the item's x.
        List<string> heard = JumpOnto(GameObject.FindGameObjectsWithTag("Ground").First(g => Math.Abs(g.transform.position.x - item.transform.position.x) < 1));
        Assert.Contains("event: GET_WING", heard);
        Assert.Contains("sound: getWingClip", heard);
        // Three taps in a row raise WING_JUMP_STOP only once, so the wing adds a single jump.
        heard = Do("press", "release", "wait 0.3", "press", "release", "wait 0.2", "press", "release", "wait 2");
        foreach (string l in new[] { "event: JUMP_SOUND 0", "event: WING_JUMP_STOP", "sound: useWingClip", "event: JUMP 0.35" })
            Assert.Contains(l, heard);
        Assert.Single(heard, l => l == "event: WING_JUMP_STOP");
        for (int i = 0; i < 8 && !heard.Contains("event: DIE"); i++)
        {
            // An obstacle between x -40 and 200 is jumped onto, aimed at the top of the ground it
            // sits on. Otherwise the frog hops on, for up to eight tries until DIE.
            GameObject obstacle = GameObject.FindGameObjectsWithTag("Obstacle").FirstOrDefault(o => o.transform.position.x > -40 && o.transform.position.x < 200);
            heard.AddRange(obstacle == null ? JumpOnto(Next()) : JumpTo(obstacle.transform.position.x, Top(obstacle.transform.parent.gameObject)));
        }
        heard.AddRange(Do("wait 2"));
        foreach (string l in new[] { "event: DIE", "sound: dieClip", "event: GAME_OVER DIE", "event: RESULT_DIE" })
            Assert.Contains(l, heard);
    }

    [Fact]
    public void WorldFiveAnimatesTheFireBesideTheWater()
    {
        // Level 21 with seed 1 is the level whose water and fire sprites are sampled here.
        Start(21, 1);
        Do("click GoPlayScene", "wait 4");
        SpriteRenderer water = GameObject.Find("Water").GetComponent<SpriteRenderer>(), fire = GameObject.Find("Fire").GetComponent<SpriteRenderer>();
        HashSet<string> seen = new HashSet<string>();
        // The loop's increment runs the wait, so the eight samples span 0.7 seconds.
        for (int i = 0; i < 8; i++, Do("wait 0.1")) { seen.Add(water.sprite.name); seen.Add(fire.sprite.name); }
        Assert.Equal(new[] { "fire0", "fire1", "water0", "water1", "water2", "water3" }, seen.OrderBy(n => n));
    }

    /// <summary>
    /// Level 3: a fall after Amy has appeared brings the continue offer, and declining it ends the
    /// run. Level 5 with seed 9: reaching Amy brings the more-babies offer, which times out into
    /// the baby reward.
    /// </summary>
    [Fact]
    public void ContinueAndMoreBabyOffersEndWhenDeclinedOrTimedOut()
    {
        Start(3, 1);
        List<string> heard = Do("click GoPlayScene", "wait 4");
        // Up to eight hops until AMY_APPEAR. heard is then replaced by Fall's lines, so the checks
        // below see only the fall.
        for (int i = 0; i < 8 && !heard.Contains("event: AMY_APPEAR"); i++) heard.AddRange(JumpOnto(Next()));
        heard = Fall();
        Assert.Contains("event: CHANCE_TO_CONTINUE", heard);
        Assert.Contains("ui: Label \"CONTINUE?\"", Screen());
        Assert.DoesNotContain("event: GAME_OVER FALL", heard);
        heard = Do("click CloseChanceToContinue", "wait 1");
        Assert.Contains("event: GAME_OVER FALL", heard);

        Start(5, 9);
        Do("click GoPlayScene", "wait 4");
        Assert.Contains("event: SUCCESS", ReachAmy());
        heard = Do("wait 5.5", "click SkipKissing", "wait 2");
        Assert.Contains("event: CHANCE_TO_GET_MORE_BABY", heard);
        Assert.Contains("ui: Label \"MORE   BABIES?\"", Screen());
        Assert.DoesNotContain("event: SHOW_GET_BABY", heard);
        // Left unanswered, the offer gives way to the baby reward within 5 seconds.
        Assert.Contains("event: SHOW_GET_BABY", Do("wait 5"));
    }
}
