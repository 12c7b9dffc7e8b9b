/*
 * Drives the main scene through the host's text commands and checks the lines it records. Start
 * launches the game, Do runs commands and returns what they printed, and Screen lists what is
 * visible, with the active scene first. The tests read and write ES2 keys around these calls. A
 * value saved between two Start calls is read by the second start rather than replaced by a
 * default. Some checks read the engine's singletons directly, such as GameManager.Instance and
 * UIController.Instance.
 */
using System.Collections.Generic;
using System.Linq;
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main screen, settings, level select, world map, landmark list, sharing, leaving,
/// the coming-soon popup and canvas scaling, driven through the host's commands.</summary>
public class MainSceneTests : HostTest
{
    /// <summary>
    /// The first start must write every listed key, set userLevel to 1, and settle on scene 0 with
    /// the main music. The second start, after 7 and 120 are saved directly, shows those values.
    /// </summary>
    [Fact]
    public void FirstStartWritesDefaultsAndShowsMainScreenThenSecondStartShowsSavedValues()
    {
        Start();
        // The key is passed as the assertion message, so a failure names which default was not
        // written.
        foreach (string key in new[] { "isSoundOn", "isMusicOn", "hiScore", "userLevel", "lastSelectedLevel", "population",
                     "myFile.txt?tag=landmarkUserData", "myFile.txt?tag=isTileOccupied" })
            Assert.True(ES2.Exists(key), key);
        Assert.Equal(1, ES2.Load<int>("userLevel"));
        Assert.Contains("event: GO_MAIN", lines);
        Assert.Contains("music: mainClip", lines);
        List<string> screen = Screen();
        Assert.Equal("scene: 0", screen[0]);
        Assert.Contains("ui: HiScore \"0\"", screen);
        Assert.Contains("ui: Level \"1\"", screen);
        Assert.Contains("ui: PlayButton [playButton]", screen);
        Assert.DoesNotContain(screen, l => l.StartsWith("ui: FadingBlack"));
        // The back objects and ground from the pool, and the two frogs.
        Assert.True(screen.Count(l => l.StartsWith("object: Back")) >= 6, string.Join("\n", screen));
        Assert.Contains("object: Ground", screen);
        Assert.Contains("object: AlexHead", screen);
        Assert.Contains("object: AmyHead", screen);

        // No saved callback is needed here: these keys stay in place into the next Start.
        ES2.Save(7, "userLevel");
        ES2.Save(120, "hiScore");
        Start();
        screen = Screen();
        Assert.Contains("ui: HiScore \"120\"", screen);
        Assert.Contains("ui: Level \"7\"", screen);
    }

    /// <summary>
    /// The settings buttons show their state through sprite names, and each toggle writes its ES2
    /// key at once.
    /// </summary>
    [Fact]
    public void SettingsFlipAndSaveSoundAndMusicAndTheTutorialLoops()
    {
        Start();
        Assert.Contains("sound: buttonClip", Do("click GoSettings"));
        Assert.Contains("ui: SoundButton [soundOn]", Screen());
        Assert.Contains("ui: MusicButton [musicOn]", Screen());

        // The tap that turns sound off plays no click, while the tap that turns it back on does.
        // The new setting is therefore applied before the click sound is decided.
        Assert.DoesNotContain("sound: buttonClip", Do("click SoundOnOff"));
        Assert.Contains("ui: SoundButton [soundOff]", Screen());
        Assert.False(ES2.Load<bool>("isSoundOn"));
        Assert.Contains("sound: buttonClip", Do("click SoundOnOff"));

        // Music off raises MUSIC_OFF without any music line. Turning it back on replays mainClip
        // and saves true.
        List<string> off = Do("click MusicOnOff");
        Assert.Contains("event: MUSIC_OFF", off);
        Assert.DoesNotContain(off, l => l.StartsWith("music:"));
        Assert.Contains("ui: MusicButton [musicOff]", Screen());
        Assert.Contains("music: mainClip", Do("click MusicOnOff"));
        Assert.True(ES2.Load<bool>("isMusicOn"));

        Do("click GoTutorial");
        Assert.Contains("ui: TutorialPage1 [tutorialPage1]", Screen());
        Assert.Contains("ui: TutorialMark [tutorialMark0]", Screen());
        Do("click TutorialNext");
        Assert.Contains("ui: TutorialPage2 [tutorialPage2]", Screen());
        Assert.Contains("ui: TutorialMark [tutorialMark1]", Screen());
        // From page 2, two more taps come back to page 1, so the tutorial cycles through three
        // pages.
        Do("click TutorialNext", "click TutorialNext");
        Assert.Contains("ui: TutorialPage1 [tutorialPage1]", Screen());
        Do("back", "wait 0.3");
        Assert.Contains("ui: SoundButton [soundOn]", Screen());
        // Music is left off on the way out, so the next Start can show that the setting persisted.
        Do("click MusicOnOff", "back", "wait 0.3");
        Assert.Contains("ui: PlayButton [playButton]", Screen());

        // Music off is kept by the next start: the main music is loaded but not played.
        Start();
        Assert.DoesNotContain("music: mainClip", lines);
        Do("click GoSettings");
        Assert.Contains("ui: MusicButton [musicOff]", Screen());
    }

    /// <summary>
    /// With userLevel 35, each page holds 15 levels: 1-15, 16-30 and 31-45. The arrows turn no
    /// further than the first page or the page holding userLevel, and a refused turn gives no
    /// output at all.
    /// </summary>
    [Fact]
    public void LevelSelectPagesIgnoresLockedSlotsAndTheSecondTapStartsTheLevel()
    {
        Start(saved: () => ES2.Save(35, "userLevel"));
        Do("click GoSelectLevel");
        List<string> screen = Screen();
        Assert.Contains("ui: LevelButton15 [level3]", screen);
        Assert.Contains("ui: Number \"15\"", screen);
        // On the first page, the left arrow is refused and plays no click.
        Assert.DoesNotContain("sound: buttonClip", Do("click MoveSelectLevelLeft false"));

        Assert.Contains("sound: buttonClip", Do("click MoveSelectLevelRight false"));
        Assert.Contains("ui: LevelButton5 [level4]", Screen());
        Do("click MoveSelectLevelRight false");
        screen = Screen();
        Assert.Contains("ui: Number \"35\"", screen);
        // Slot 6 of the third page is level 36, one past userLevel, and shows the locked sprite.
        Assert.Contains("ui: LevelButton6 [levelLocked]", screen);
        Assert.Empty(Do("click MoveSelectLevelRight false"));
        // Slot 7 here is level 38, above userLevel, so the tap prints nothing.
        Assert.Empty(Do("click SelectLevelButton 7"));

        // Opened again, the screen starts on the first page and a swipe still turns one page.
        Do("back", "wait 0.3", "click GoSelectLevel", "swipe -400 0");
        Assert.Contains("ui: Number \"16\"", Screen());

        // The first tap only selects. Slot 2 on the page that starts at 16 is level 18, so the
        // selector's argument is a zero-based slot.
        Do("click SelectLevelButton 2");
        Assert.Contains("ui: SelectedBox [selectedBox0]", Screen());
        // A second tap on the same slot starts the level: main music stops, scene 1 loads, and
        // both lastSelectedLevel and gameLevel become 18.
        List<string> go = Do("click SelectLevelButton 2", "wait 0.3");
        Assert.Contains("event: MAIN_MUSIC_OFF", go);
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(18, ES2.Load<int>("lastSelectedLevel"));
        Assert.Equal(18, GameManager.Instance.gameLevel);
    }

    /// <summary>
    /// Three claimed cells are saved, so the count label starts as the number of conquered areas.
    /// Abbreviate then cycles through three views: the short population, the full population, and
    /// the area count again.
    /// </summary>
    [Fact]
    public void WorldMapShowsClaimedTilesSwitchesBabiesAndCyclesTheCount()
    {
        Start(saved: () =>
        {
            ES2.Save<long>(31234567L, "population");
            bool[,] grid = new bool[30, 61];
            // Indices are row then column within the 30 by 61 grid that the world map reads.
            grid[9, 40] = grid[9, 41] = grid[8, 13] = true; // two tiles and a landmark
            ES2.Save<bool>(grid, "myFile.txt?tag=isTileOccupied");
        });
        Assert.Contains("event: GO_WORLD_MAP", Do("click GoWorldMap", "wait 0.5"));
        List<string> screen = Screen();
        Assert.Equal("scene: 3", screen[0]);
        Assert.Contains("ui: PopulationLabel \"Conquered   Areas\"", screen);
        Assert.Contains("ui: PopulationNumber \"3\"", screen);
        Assert.Contains("ui: Baby [baby] x2", screen);
        Assert.Contains("ui: LandmarkShadow [landmarkShadow] x19", screen);
        // 30x61 cells and a ring of 186: all fog but the 3 claimed cells and the 10 beside them.
        Assert.Contains("ui: Fog [fog] x2003", screen);

        Assert.Contains("event: BABY_VISUAL_SWITCH", Do("click ShowBaby"));
        Assert.DoesNotContain(Screen(), l => l.StartsWith("ui: Baby"));
        Assert.Contains("ui: ShowBabyButton [showBabyX]", Screen());
        Assert.False(ES2.Load<bool>("isBabyVisible"));

        Do("click Abbreviate");
        // 31,234,567 shows as 31.23M, two decimals of millions, and the label switches to
        // Population.
        Assert.Contains("ui: PopulationNumber \"31.23M\"", Screen());
        Assert.Contains("ui: PopulationLabel \"Population\"", Screen());
        Do("click Abbreviate");
        // The expected text uses the current culture's N0 format, so the check holds for any group
        // separator.
        Assert.Contains("ui: PopulationNumber \"" + 31234567L.ToString("N0") + "\"", Screen());
        Do("click Abbreviate");
        Assert.Contains("ui: PopulationNumber \"3\"", Screen());

        Assert.Contains("event: GO_MAIN", Do("click OutWorldMap", "wait 0.5"));
        Assert.Contains("ui: PlayButton [playButton]", Screen());
        // One return to main from the world map leaves the main-screen ad counter at 1.
        Assert.Equal(1, GameManager.Instance.countForAdInMain);
        // Scene 0 was built again; the second GameManager and canvas destroyed themselves.
        Assert.Single(Engine.SceneObjects(), go => go.name == "GameManager");
        Assert.Single(Engine.SceneObjects(), go => go.name == "Canvas");
    }

    /// <summary>
    /// A new save holds no landmarks, so the list shows 0 of 21 and hides the name. Closing the
    /// list brings back the baby toggle that it had hidden.
    /// </summary>
    [Fact]
    public void LandmarkListCountsNoneOnANewSaveAndBackClosesIt()
    {
        Start();
        Do("click GoWorldMap", "wait 0.5", "click ShowLandmarkScrollView", "wait 0.5");
        List<string> screen = Screen();
        Assert.Contains("ui: NumberOfHold \"0/21\"", screen);
        Assert.Contains("ui: LandmarkName \"???\"", screen);
        Assert.DoesNotContain("ui: ShowBabyButton [showBaby]", screen);
        // The device key plays no click.
        Assert.DoesNotContain("sound: buttonClip", Do("back", "wait 0.3"));
        screen = Screen();
        Assert.DoesNotContain(screen, l => l.StartsWith("ui: NumberOfHold"));
        Assert.Contains("ui: ShowBabyButton [showBaby]", screen);
    }

    [Fact]
    public void ShareButtonsOpenEscapedUrlsWithLevelAndLanguage()
    {
        // The language comes from the machine's UI culture.
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
        // The culture is set before Start, which picks up the language used in the share links.
        Start();
        List<string> facebook = Do("click OnBtnFaceBook");
        Assert.Contains("sound: buttonClip", facebook);
        // The Facebook link carries the fixed score caption, with spaces escaped as plus signs.
        Assert.Contains(facebook, l => l.StartsWith("open URL: http://www.facebook.com/dialog/feed?app_id=") && l.Contains("&caption=Try+to+reach+500+score"));
        // The tweet text is escaped form-style: spaces become + and the colon becomes %3a. lang=en
        // comes from the en-US culture.
        Assert.Contains(Do("click OnBtnTwitter"), l => l.StartsWith("open URL: http://twitter.com/intent/tweet?text=My+Level%3a+1...!!") && l.EndsWith("&lang=en"));
        Assert.Contains(Do("click RatingButton"), l => l.StartsWith("open URL: market://details?id="));
    }

    /// <summary>
    /// Back on the main screen opens the leave window. Back again closes it without a click, the No
    /// button closes it with a click, and the ByeBye button quits.
    /// </summary>
    [Fact]
    public void BackOnMainOpensByeByeWhichClosesOrQuits()
    {
        Start();
        Do("back", "wait 0.3");
        Assert.Contains("ui: ByeByeWindow [byeByeWindow]", Screen());
        Assert.DoesNotContain("sound: buttonClip", Do("back", "wait 0.3"));
        Assert.DoesNotContain("ui: ByeByeWindow [byeByeWindow]", Screen());
        Do("back", "wait 0.3");
        Assert.Contains("sound: buttonClip", Do("click NoByeBye true"));
        Assert.DoesNotContain("ui: ByeByeWindow [byeByeWindow]", Screen());
        Do("back", "wait 0.3");
        // The log is cleared so that the quit line can only come from this click.
        lines.Clear();
        // host.Do returns false for the command that quits.
        Assert.False(host.Do("click ByeBye"));
        Assert.Contains("quit", lines);
    }

    /// <summary>
    /// The popup is still there after 2.9 seconds and gone by 3.1, so it closes on its own between
    /// those times. Close removes it at once.
    /// </summary>
    [Fact]
    public void ComingSoonShowsForThreeSecondsOrUntilClosed()
    {
        Start();
        Do("click ComingSoon");
        Assert.Contains("ui: ComingSoon [comingSoon]", Screen());
        Do("wait 2.9");
        Assert.Contains("ui: ComingSoon [comingSoon]", Screen());
        Do("wait 0.2");
        Assert.DoesNotContain("ui: ComingSoon [comingSoon]", Screen());
        Do("click ComingSoon", "click CloseComingSoon");
        Assert.DoesNotContain("ui: ComingSoon [comingSoon]", Screen());
    }

    /// <summary>
    /// Width over height picks the match: 720/1600 = 0.45 and 1080/1920 = 0.5625 match width (0),
    /// while 1200/1600 = 0.75 matches height (1).
    /// </summary>
    [Theory]
    [InlineData(720, 1600, 0f)]
    [InlineData(1080, 1920, 0f)]
    [InlineData(1200, 1600, 1f)]
    public void CanvasMatchesWidthOnNarrowScreensAndHeightOnWideOnes(int width, int height, float match)
    {
        Start(width: width, height: height);
        Assert.Equal(match, UIController.Instance.GetComponent<CanvasScaler>().matchWidthOrHeight);
    }

    /// <summary>
    /// Each bad command prints exactly one line and leaves the session usable: the level select
    /// still starts level 1 afterwards.
    /// </summary>
    [Fact]
    public void AMistakenCommandSaysSoInOneLineAndTheRunGoesOn()
    {
        Start();
        Assert.Equal(new[] { "no button for: NoSuchButton" }, Do("click NoSuchButton"));
        Assert.Equal(new[] { "no button for: ReportScore" }, Do("click ReportScore 100"));
        Assert.Equal(new[] { "bad command: wait soon" }, Do("wait soon"));
        Assert.Equal(new[] { "unknown command: jump" }, Do("jump"));
        Do("click GoSelectLevel");
        // A non-numeric slot is rejected as a bad command, not treated as a missing button.
        Assert.Equal(new[] { "bad command: click SelectLevelButton two" }, Do("click SelectLevelButton two"));
        Do("click SelectLevelButton 0", "click SelectLevelButton 0", "wait 0.3");
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }
}
