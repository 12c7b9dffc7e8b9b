using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>Play Games (J14), the reward ads behind the continue and more-babies offers (J10, J11),
/// the no-ads purchase (J18) and the interstitials (J19), driven through the host's commands.</summary>
public class ServicesTests : HostTest
{
    const string HiScoreBoard = "YOUR_LEADERBOARD_HI_SCORE_ID", LevelBoard = "YOUR_LEADERBOARD_LEVEL_ID";

    /// <summary>Plays the current level with one hop, then stands still until the chaser wins: the
    /// result screen. The first visit of level 1 opens with the tutorial, which back closes.</summary>
    List<string> LoseARun(string start = "click GoPlayScene", bool firstVisit = false)
    {
        List<string> heard = Do(start, "wait 0.5", firstVisit ? "back" : "wait 0", "wait 4", "press", "release", "wait 20");
        Assert.Equal("scene: 2", Screen()[0]);
        return heard;
    }

    static int Count(List<string> heard, string line) { return heard.Count(l => l == line); }

    /// <summary>Plays a level from the main screen, ground to ground until Amy shows, then lands on
    /// her or, with fall, in the water before the next ground; null if Amy never showed.</summary>
    List<string> PlayToAmy(bool fall)
    {
        List<string> heard = Do("click GoPlayScene", "wait 4");
        GameObject amy = null;
        for (int i = 0; i < 10 && !heard.Any(l => l.StartsWith("event: GAME_OVER")); i++)
        {
            amy = GameObject.FindWithTag("Amy");
            if (amy != null && amy.transform.position.x - Player.transform.position.x < Reach(1, amy.transform.position.y - Player.transform.position.y)) break;
            heard.AddRange(JumpOnto(Next()));
        }
        if (amy == null || heard.Any(l => l.StartsWith("event: GAME_OVER"))) return null;
        heard.AddRange(fall ? JumpTo(Left(Next()) - PlayPrefabs.FrogWidth, Top(Next()))
            : JumpTo(amy.transform.position.x, amy.transform.position.y + PlayPrefabs.FrogHeight / 2));
        return heard;
    }

    /// <summary>Plays the level with one seed after another (a fresh save each) until the run
    /// brings the event (an offer comes when the roll allows it, about one time in two or three).</summary>
    List<string> PlayUntil(int level, bool fall, string offer, Action saved = null)
    {
        for (int seed = 1; seed < 40; seed++)
        {
            Start(level, seed, saved, Path.Combine(dir, offer + fall + seed));
            List<string> heard = PlayToAmy(fall);
            if (heard == null) continue;
            heard.AddRange(Do(fall ? "wait 0.5" : "wait 5.5", fall ? "wait 0" : "click SkipKissing", fall ? "wait 0" : "wait 1.5"));
            if (heard.Contains("event: " + offer)) return heard;
        }
        throw new Xunit.Sdk.XunitException("never came: " + offer);
    }

    [Fact]
    public void SignInOutFollowsTheSpriteAndTheFirstSignInPushesStoredRecords()
    {
        Start(saved: () => { ES2.Save(120, "hiScore"); ES2.Save(7, "userLevel"); });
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

        // The leaderboard opened on the result screen: the level board after a normal run...
        Do("back");
        LoseARun();
        Assert.Contains("leaderboard: " + LevelBoard, Do("click ShowLeaderBoard"));

        // ...the hi-score board after an infinite run, whose score is reported with the
        // achievement of its band.
        heard = Do("click OutResultScene", "wait 1", "click PlayInfiniteMode", "wait 4");
        while (GameManager.Instance.score < 50 && !heard.Any(l => l.StartsWith("event: GAME_OVER")))
            heard.AddRange(JumpOnto(Next()));
        heard.AddRange(Do("wait 20"));
        int score = GameManager.Instance.score;
        Assert.Equal("scene: 2", Screen()[0]);
        Assert.Contains("report score " + score + " to " + HiScoreBoard, heard);
        int band = new[] { 1000, 700, 500, 300, 200, 150, 100, 50 }.First(b => score >= b);
        Assert.Equal("report progress 100 to YOUR_ACHIEVEMENT_" + band + "_ID", heard.Single(l => l.StartsWith("report progress")));
        Assert.Contains("leaderboard: " + HiScoreBoard, Do("click ShowLeaderBoard"));

        // A later start signs in by itself, and a level clear reports the new level.
        heard = PlayUntil(4, false, "REPORT_USER_LEVEL", () => ES2.Save(true, "isSignIn"));
        Assert.Contains("report score 5 to " + LevelBoard, heard);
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

        // A first clear pays 15 million more on top of 25 to 35 million.
        PlayUntil(4, false, "REPORT_USER_LEVEL", () => ES2.Save(true, "isNoAdsActive"));
        Assert.True(GameManager.Instance.toAddedPopulation >= 40000000);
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

    [Fact]
    public void ContinueAfterAFallThroughTheRewardAdOrTheFailureWindow()
    {
        PlayUntil(3, true, "CHANCE_TO_CONTINUE");
        Assert.Contains("ui: ChanceToContinueWindow [chanceToContinueWindow]", Screen());
        List<string> heard = Do("click GoAdToContinue", "wait 2");
        Assert.Contains("reward ad: rewardedVideo Finished", heard);
        Assert.Contains("event: CONTINUE", heard);
        Assert.DoesNotContain("ui: ChanceToContinueWindow [chanceToContinueWindow]", Screen());
        Assert.Contains(Screen(), l => l.StartsWith("ui: ContinueCountDown \""));
        heard = Do("wait 3");
        Assert.Contains("event: START_CONTINUE_PLAY", heard);
        Assert.DoesNotContain(heard, l => l.StartsWith("event: GAME_OVER"));
        Assert.Contains("ui: PauseButton [pauseButton]", Screen());
        Assert.Contains(Do("press", "wait 0.2", "release"), l => l.StartsWith("event: JUMP "));

        Advertisement.NextResult = ShowResult.Failed;
        PlayUntil(3, true, "CHANCE_TO_CONTINUE");
        heard = Do("click GoAdToContinue");
        Assert.Contains("event: REWARD_AD_FAILED", heard);
        Assert.Contains("ui: RewardAdFailedWindow [rewardAdFailedWindow]", Screen());
        heard = Do("click CloseRewardFailedWindow", "wait 1");
        Assert.Contains("event: GAME_OVER FALL", heard);
        Assert.Equal("scene: 2", Screen()[0]);
    }

    [Fact]
    public void MoreBabiesAfterASuccessThroughTheRewardAdOrTheFailureWindow()
    {
        PlayUntil(4, false, "CHANCE_TO_GET_MORE_BABY");
        Assert.Contains("ui: ChanceToGetMoreBabyWindow [chanceToGetMoreBabyWindow]", Screen());
        long population = ES2.Load<long>("population");
        List<string> heard = Do("click GoAdToGetMoreBaby", "wait 2");
        Assert.Contains("reward ad: rewardedVideo Finished", heard);
        Assert.Contains("event: INCREASE_BABY_BY_CHANCE", heard);
        // The bonus: twice 25 to 35 million, so at least five more tiles.
        Assert.True(ES2.Load<long>("population") - population >= 50000000);
        Assert.True(GameManager.Instance.toBeAddedTiles >= 5);
        Assert.Contains("ui: GetBabyNumber \"   #   " + GameManager.Instance.toBeAddedTiles + "   Tiles\"", Screen());

        Advertisement.NextResult = ShowResult.Failed;
        PlayUntil(4, false, "CHANCE_TO_GET_MORE_BABY");
        population = ES2.Load<long>("population");
        heard = Do("click GoAdToGetMoreBaby");
        Assert.Contains("event: REWARD_AD_FAILED", heard);
        Assert.Contains("ui: RewardAdFailedWindow [rewardAdFailedWindow]", Screen());
        heard = Do("click CloseRewardFailedWindow", "wait 2");
        Assert.Contains("event: SHOW_GET_BABY", heard);
        Assert.DoesNotContain("event: INCREASE_BABY_BY_CHANCE", heard);
        Assert.Equal(population, ES2.Load<long>("population"));
        Assert.Contains("ui: EndGetBabyButton [endGetBabyButton]", Screen());
    }
}
