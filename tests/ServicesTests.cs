using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>Play Games (J14), the reward ads behind the continue and more-babies offers (J10, J11),
/// the no-ads purchase (J18) and the interstitials (J19), driven through the host's commands.</summary>
public class ServicesTests
{
    const string HiScoreBoard = "YOUR_LEADERBOARD_HI_SCORE_ID", LevelBoard = "YOUR_LEADERBOARD_LEVEL_ID";
    readonly List<string> lines = new List<string>();
    readonly string dir = Path.Combine(Path.GetTempPath(), "services-test-" + Path.GetRandomFileName());
    Host host;

    public ServicesTests()
    {
        // The services' test settings are static: every test starts from the ordinary answers.
        Advertisement.NextResult = ShowResult.Finished;
        Advertisement.Available = true;
        Store.PayNext = false;
    }

    /// <summary>Starts at the main screen, with values saved first as an earlier run would have.</summary>
    void Start(int seed = 0, System.Action saved = null)
    {
        Application.persistentDataPath = dir;
        saved?.Invoke();
        host = new Host(lines.Add);
        host.Start(dir, seed);
        host.Do("wait 0.5");
    }

    /// <summary>Runs the commands and returns the lines printed meanwhile.</summary>
    List<string> Do(params string[] commands)
    {
        int from = lines.Count;
        foreach (string c in commands) host.Do(c);
        return lines.Skip(from).ToList();
    }

    List<string> Screen() { return host.Screenshot(); }

    /// <summary>Plays level 1 with one hop, then stands still until the chaser wins: the result
    /// screen. The first visit opens with the tutorial, which back closes.</summary>
    List<string> LoseARun(string start = "click GoPlayScene", bool firstVisit = false)
    {
        List<string> heard = Do(start, "wait 0.5", firstVisit ? "back" : "wait 0", "wait 4", "press", "release", "wait 20");
        Assert.Equal("scene: 2", Screen()[0]);
        return heard;
    }

    static int Count(List<string> heard, string line) { return heard.Count(l => l == line); }

    [Fact]
    public void SignInOutFollowsTheSpriteAndTheFirstSignInPushesStoredRecords()
    {
        Start(0, () => { ES2.Save(120, "hiScore"); ES2.Save(7, "userLevel"); });
        Do("click GoSettings");
        Assert.Contains("ui: SignInButton [signedOut]", Screen());

        List<string> heard = Do("click SignInOut");
        Assert.Contains("sign-in", heard);
        Assert.Contains("event: GPGS_SIGNIN_COMPLETE", heard);
        Assert.Contains("report score 120 to " + HiScoreBoard, heard);
        Assert.Contains("report score 7 to " + LevelBoard, heard);
        Assert.Contains("ui: SignInButton [signedIn]", Screen());
        Assert.True(ES2.Load<bool>("isSignIn"));

        Assert.Contains("leaderboard: all", Do("click ShowLeaderBoard"));
        Assert.Contains("achievements", Do("click ShowAchievement"));

        heard = Do("click SignInOut", "back", "click GoSettings");
        Assert.Contains("sign-out", heard);
        Assert.Contains("ui: SignInButton [signedOut]", Screen());

        // Signing in again is not a first sign-in: nothing is pushed.
        heard = Do("click SignInOut");
        Assert.Contains("sign-in", heard);
        Assert.DoesNotContain(heard, l => l.StartsWith("report"));

        // A later start signs in by itself.
        Start();
        Do("click GoSettings");
        Assert.Contains("ui: SignInButton [signedIn]", Screen());
    }

    [Fact]
    public void NoAdsWindowOpensAndClosesAndOnlyAPaidPurchaseActivatesIt()
    {
        Start();
        Do("click GoSettings", "click ShowNoAdsWindow");
        Assert.Contains("ui: NoAdsWindow [noAdsWindow]", Screen());
        List<string> heard = Do("click BuyNoAds");
        Assert.Contains("store: no_ads not paid", heard);
        Assert.DoesNotContain("event: NO_ADS_ACTIVATE", heard);
        Assert.Contains("ui: NoAdsWindow [noAdsWindow]", Screen());
        Assert.False(GameManager.Instance.isNoAdsActive);
        Assert.False(ES2.Load<bool>("isNoAdsActive"));
        Do("click CloseNoAdsWindow");
        Assert.DoesNotContain("ui: NoAdsWindow [noAdsWindow]", Screen());
        Assert.Contains("ui: NoAdsButton [noAdsButton]", Screen());

        // On the result screen: the edge button opens it; a paid purchase closes it for good.
        Do("back");
        LoseARun(firstVisit: true);
        Assert.Contains("ui: NoAdsEdgeButton [noAdsEdgeButton]", Screen());
        Do("click ShowNoAdsWindow");
        Assert.Contains("ui: NoAdsWindow [noAdsWindow]", Screen());
        Assert.DoesNotContain("ui: NoAdsEdgeButton [noAdsEdgeButton]", Screen());
        Do("click CloseNoAdsWindow", "click ShowNoAdsWindow");
        Store.PayNext = true;
        heard = Do("click BuyNoAds");
        Assert.Contains("store: no_ads paid", heard);
        Assert.Contains("event: NO_ADS_ACTIVATE", heard);
        List<string> screen = Screen();
        Assert.DoesNotContain("ui: NoAdsWindow [noAdsWindow]", screen);
        Assert.DoesNotContain("ui: NoAdsEdgeButton [noAdsEdgeButton]", screen);
        Assert.True(ES2.Load<bool>("isNoAdsActive"));

        // Saved: a later start keeps it, the window no longer opens and no interstitial shows.
        Start();
        Do("click GoSettings");
        Assert.Contains("ui: NoAdsButton [noAdsPurchased]", Screen());
        Do("click ShowNoAdsWindow");
        Assert.DoesNotContain("ui: NoAdsWindow [noAdsWindow]", Screen());
        heard = Do("back", "click GoPlayScene", "wait 0.5", "click Pause", "click QuitGame", "wait 1");
        Assert.Contains("event: SHOW_ADMOB", heard);
        Assert.DoesNotContain(heard, l => l.StartsWith("interstitial"));
    }

    [Fact]
    public void InterstitialsShowAfterQuittingARunTheThirdReturnToMainAndTheFifthGameOver()
    {
        Start();
        List<string> heard = Do("click GoPlayScene", "wait 0.5", "click Pause", "click QuitGame", "wait 1");
        Assert.Equal(1, Count(heard, "event: SHOW_ADMOB"));
        Assert.Equal(1, Count(heard, "interstitial ad: YOUR_ANDROID_INTERSTITIAL_ID"));

        heard = Do("click GoWorldMap", "wait 1", "click OutWorldMap", "wait 1", "click GoWorldMap", "wait 1", "click OutWorldMap", "wait 1");
        Assert.DoesNotContain("event: SHOW_ADMOB", heard);
        heard = Do("click GoWorldMap", "wait 1", "click OutWorldMap", "wait 1");
        Assert.Equal(1, Count(heard, "interstitial ad: YOUR_ANDROID_INTERSTITIAL_ID"));

        heard = LoseARun();
        for (int i = 0; i < 3; i++) heard.AddRange(LoseARun("click Replay"));
        Assert.Equal(4, Count(heard, "event: GO_RESULT"));
        Assert.DoesNotContain("event: SHOW_ADMOB", heard);
        heard = LoseARun("click Replay");
        Assert.Equal(1, Count(heard, "event: SHOW_ADMOB"));
        Assert.Equal(1, Count(heard, "interstitial ad: YOUR_ANDROID_INTERSTITIAL_ID"));
    }
}
