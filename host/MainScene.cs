// Scene 0, the main screen. It holds the two persistent objects: the GameManager object (pools,
// saves, sound, sign-in, reward and interstitial ads) and the canvas with the UI of all four
// scenes (UIController, MapData, the landmark list, canvas scaling). Both destroy their second copy
// when the scene loads again, so building them on every return to main is what the engine does
// too. Then MainSceneController.
using System.Collections.Generic;
using System.Reflection;
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds scene 0 each time the main screen loads: the manager object first, then the persistent
/// canvas, then the MainSceneController object. The canvas builders store each UI object on
/// UIController or MapData fields as they make it. They build almost every object inactive, so
/// nothing shows until the controllers switch it on. Lists such as mainSceneObjects are
/// index-based, so the order they are filled in is the order the controllers read them in. The
/// counts for the landmark pictures, landmark shadows, landmark list, level buttons and tutorial
/// pages all come from the three constants.
/// </summary>
public static class MainScene
{
    public const int Landmarks = 21, LevelButtons = 15, TutorialPages = 3;

    public static void Build()
    {
        // The managers come first because BuildCanvas reads the GooglePlayManager component and
        // the landmark names from this GameManager.
        GameManager gm = BuildManagers();
        BuildCanvas(gm);
        Prefabs.Object("MainSceneController", null, typeof(MainSceneController));
    }

    static GameManager BuildManagers()
    {
        // AudioSource is listed twice, so the object gets two sources. Their order matters for the
        // music source chosen below.
        GameObject go = Prefabs.Object("GameManager", null, typeof(GameManager), typeof(WorldData),
            typeof(AudioSource), typeof(AudioSource), typeof(SoundManager), typeof(GooglePlayManager), typeof(UnityAdsManager), typeof(AdMobManager));
        GameManager gm = go.GetComponent<GameManager>();
        // The manager shares the one pool list Prefabs holds, and pooled objects are parented
        // under a child named ObjectPool.
        gm.objectPool = Prefabs.Pool;
        gm.objectPoolParent = Prefabs.Object("ObjectPool", go.transform).transform;
        // Each world's grounds and back layers, as pool numbers.
        PlayPrefabs.FillWorldData(go.GetComponent<WorldData>());

        SoundManager sound = go.GetComponent<SoundManager>();
        // Effects play on the first source (the one GetComponent finds), music on the second.
        sound.musicSourceComponent = go.GetComponents<AudioSource>()[1];
        // Reflection gives every public AudioClip field of SoundManager a clip named after the
        // field, so no effect or music field is left unset.
        foreach (FieldInfo f in typeof(SoundManager).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(sound, new AudioClip(f.Name));
        return gm;
    }

    // ---- UI helpers: objects with a RectTransform, images with a blank sprite, texts ----

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        // Prefabs.Ui makes the object with a RectTransform, so Host.Click and Screenshot treat it
        // as UI.
        GameObject go = Prefabs.Ui(name, parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Every sprite is a blank 100x100 one, identified only by its name.
    /// </summary>
    static Sprite Art(string name) { return Prefabs.Sprite(name, 100f, 100f); }

    static Image Pic(string name, Transform parent, bool active = true, string sprite = null)
    {
        GameObject go = Prefabs.Ui(name, parent, typeof(Image));
        go.SetActive(active);
        Image image = go.GetComponent<Image>();
        // With no sprite given, the sprite name is the object name with its first letter lowered.
        // For example, "NoAdsButton" gets the sprite "noAdsButton".
        image.sprite = Art(sprite ?? char.ToLowerInvariant(name[0]) + name.Substring(1));
        return image;
    }

    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        GameObject go = Prefabs.Ui(name, parent, typeof(Text));
        go.SetActive(active);
        Text label = go.GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button is just a named image. Host.Click does not use it; it calls the method of that name
    /// on the canvas scripts, UIController first.
    /// </summary>
    static GameObject Button(string name, Transform parent, bool active = true) { return Pic(name, parent, active).gameObject; }

    static List<Sprite> Arts(string prefix, int count)
    {
        List<Sprite> list = new List<Sprite>();
        // Names run from prefix0 to prefix(count-1). For example, Arts("tutorialMark", 3) gives
        // tutorialMark0, tutorialMark1 and tutorialMark2.
        for (int i = 0; i < count; i++) list.Add(Art(prefix + i));
        return list;
    }

    static void BuildCanvas(GameManager gm)
    {
        // UIController comes first: a second copy destroys the whole canvas before MapData wakes.
        GameObject canvas = Prefabs.Ui("Canvas", null, typeof(UIController), typeof(MapData), typeof(CanvasScaler), typeof(CanvasScale));
        Transform c = canvas.transform;
        UIController ui = canvas.GetComponent<UIController>();
        CanvasScale scale = canvas.GetComponent<CanvasScale>();
        // The reference size 1080x1920 matches the screen size Host.Start uses by default.
        scale.desiredWidth = 1080f;
        scale.desiredHeight = 1920f;
        ui.gpgsMgrScript = gm.GetComponent<GooglePlayManager>();

        BuildMainUi(ui, c);
        BuildPlayUi(ui, c);
        BuildResultUi(ui, c);
        // MapData is handed the names list from GameManager, and the landmark scroller takes its
        // own copy of it.
        BuildMapUi(ui, canvas.GetComponent<MapData>(), c, gm.landmarkName);

        // Overlays shared by the scenes.
        ui.tutorial = Node("Tutorial", c, false);
        ui.tutorialPage = new List<GameObject>();
        // The pages are numbered from 1, giving TutorialPage1 to TutorialPage3, while the mark
        // sprites below are numbered from 0.
        for (int i = 1; i <= TutorialPages; i++) ui.tutorialPage.Add(Button("TutorialPage" + i, ui.tutorial.transform, false));
        ui.tutorialPageMark = Button("TutorialMark", ui.tutorial.transform, false);
        ui.tutorialPageMarkSprite = Arts("tutorialMark", TutorialPages);
        ui.tutorialPageMarkSpriteHalf = Arts("tutorialHalfMark", 2);

        ui.noticeWindow = Node("NoticeWindow", c, false);
        ui.infiniteModeLockedWindow = Button("InfiniteModeLocked", ui.noticeWindow.transform, false);
        ui.newLandmarkWindow = Node("NewLandmarkWindow", ui.noticeWindow.transform, false);
        ui.newLandmarkLabelText = Label("NewLandmarkLabel", ui.newLandmarkWindow.transform, "NEW   LANDMARK");
        ui.landmarkNameText = Label("LandmarkName", ui.newLandmarkWindow.transform);
        ui.landmarkUIGameObject = new List<GameObject>();
        // All the pictures share the name "LandmarkPicture" and differ only by sprite, landmark0
        // to landmark20. The controller picks one by index.
        for (int i = 0; i < Landmarks; i++)
            ui.landmarkUIGameObject.Add(Pic("LandmarkPicture", ui.newLandmarkWindow.transform, false, "landmark" + i).gameObject);

        ui.byeBye = Button("ByeByeWindow", c, false);
        ui.noAdsWindow = Button("NoAdsWindow", c, false);
        // The window's buy button.
        Prefabs.Ui("BuyButton", ui.noAdsWindow.transform, typeof(Image), typeof(NoAdsPurchaser)).GetComponent<Image>().sprite = Art("buyButton");
        ui.rewardAdFailedWindow = Button("RewardAdFailedWindow", c, false);
        ui.comingSoon = Button("ComingSoon", c, false);
        ui.uiBackground = Button("UiBackground", c, false);
        ui.backButton = Button("BackButton", c, false);
        // Black over everything at the start; each scene load fades it out.
        ui.fadingBlack = Pic("FadingBlack", c);
        ui.fadingBlack.color = Color.black;
        // The EventSystem is a plain child object without a RectTransform, so Host.Screenshot does
        // not list it as UI.
        Prefabs.Object("EventSystem", c, typeof(EventSystem));
    }

    static void BuildMainUi(UIController ui, Transform c)
    {
        // The whole main UI is a single inactive parent. Its children are also inactive and are
        // switched on one by one.
        Transform main = (ui.mainSceneUi = Node("MainUI", c, false)).transform;
        // Shown by GO_MAIN, one frame after the scene starts.
        ui.mainSceneObjects = new List<GameObject>();
        foreach (string name in new[] { "Title", "PlayButton", "SelectLevelButton", "InfiniteModeButton", "WorldMapButton",
                     "SettingsButton", "LeaderboardButton", "FacebookButton", "TwitterButton", "ComingSoonButton" })
            ui.mainSceneObjects.Add(Button(name, main, false));
        // Index 3 is InfiniteModeButton and index 4 is WorldMapButton. Moving a name in the array
        // above would put these marks on the wrong buttons.
        ui.exclamationInfiniteMode = Button("Exclamation", ui.mainSceneObjects[3].transform, false);
        ui.exclamationLandmarkInMain = Button("Exclamation", ui.mainSceneObjects[4].transform, false);
        // The labels and texts are appended after the ten buttons, at indices 10 to 13 of
        // mainSceneObjects.
        ui.mainSceneObjects.Add(Label("HiScoreLabel", main, "HI-SCORE", false).gameObject);
        ui.mainSceneObjects.Add((ui.hiScoreTextInMain = Label("HiScore", main, "", false)).gameObject);
        ui.mainSceneObjects.Add(Label("LevelLabel", main, "LEVEL", false).gameObject);
        ui.mainSceneObjects.Add((ui.levelTextInMain = Label("Level", main, "", false)).gameObject);

        ui.soundButtonInMain = Pic("SoundButton", main, false, "soundOn");
        ui.musicButtonInMain = Pic("MusicButton", main, false, "musicOn");
        ui.noAdsButton = Pic("NoAdsButton", main, false);
        ui.googlePlaySignInButton = Pic("SignInButton", main, false, "signedOut");
        // The settings panel reuses the four image buttons stored above and adds three plain
        // buttons, seven objects in all.
        ui.settingsObjects = new List<GameObject> { ui.soundButtonInMain.gameObject, ui.musicButtonInMain.gameObject,
            ui.noAdsButton.gameObject, ui.googlePlaySignInButton.gameObject, Button("TutorialButton", main, false),
            Button("AchievementButton", main, false), Button("RatingButton", main, false) };
        ui.soundOnInMain = Art("soundOn");
        ui.soundOffInMain = Art("soundOff");
        ui.musicOnInMain = Art("musicOn");
        ui.musicOffInMain = Art("musicOff");
        ui.noAdsClickableSprite = Art("noAdsButton");
        ui.noAdsPurchasedArleadySprite = Art("noAdsPurchased");
        ui.signedInSprite = Art("signedIn");
        ui.signedOutSprite = Art("signedOut");

        Transform select = (ui.selectLevelObjects = Node("SelectLevel", main, false)).transform;
        // level0 to level5 take indices 0 to 5, and levelLocked is appended as index 6.
        ui.selectLevelSprite = Arts("level", 6);
        ui.selectLevelSprite.Add(Art("levelLocked"));
        ui.selectLevelObjectImage = new List<Image>();
        ui.selectLevelNumber = new List<Text>();
        for (int i = 0; i < LevelButtons; i++)
        {
            Image button = Pic("LevelButton" + (i + 1), select, true, "level1");
            // The buttons form a grid of 5 columns and 3 rows, 150 apart. For example, i = 7 gives
            // column 2 and row 1, which is x = -300 + 300 = 0 and y = 300 - 150 = 150.
            button.transform.localPosition = new Vector3(-300f + 150f * (i % 5), 300f - 150f * (i / 5), 0f);
            ui.selectLevelObjectImage.Add(button);
            // Each level button has its own "Number" text as a child, kept in selectLevelNumber at
            // the same index as its image.
            ui.selectLevelNumber.Add(Label("Number", button.transform));
        }
        ui.toLeftSelectLevelButtonImage = Button("ToLeftArrow", select);
        // The arrows sit 150 beyond the outer columns, at the height of the middle row (y 150).
        ui.toLeftSelectLevelButtonImage.transform.localPosition = new Vector3(-450f, 150f, 0f);
        ui.toRightSelectLevelButtonImage = Button("ToRightArrow", select);
        ui.toRightSelectLevelButtonImage.transform.localPosition = new Vector3(450f, 150f, 0f);
        ui.selectedBox = Pic("SelectedBox", select, false, "selectedBox0");
        ui.selectedBoxSprite = Arts("selectedBox", 3);
    }

    static void BuildPlayUi(UIController ui, Transform c)
    {
        Transform play = (ui.playSceneUi = Node("PlayUI", c, false)).transform;
        // playSceneObjects[0] stands for the whole HUD (the back key pauses only while it shows).
        GameObject pause = Button("PauseButton", play, false);
        Transform score = (ui.scoreUI = Node("ScoreUI", play, false)).transform;
        ui.scoreText = Label("Score", score, "0");
        ui.hiScoreLabel = Label("HiScoreLabel", score, "HI-SCORE");
        ui.hiScoreText = Label("HiScore", score, "0");
        ui.newLabel = Button("New", score, false);
        // The pause button and the score panel are built inactive, but their children are active,
        // so showing the panel shows its labels.
        ui.playSceneObjects = new List<GameObject> { pause, ui.scoreUI };

        ui.soundButtonInPlay = Pic("SoundButton", play, false, "soundOn");
        ui.musicButtonInPlay = Pic("MusicButton", play, false, "musicOn");
        // pauseObjects includes the play scene's own sound and music buttons, which are separate
        // objects from the main screen's pair.
        ui.pauseObjects = new List<GameObject> { Button("PausePanel", play, false), Button("ResumeButton", play, false),
            Button("QuitButton", play, false), ui.soundButtonInPlay.gameObject, ui.musicButtonInPlay.gameObject };
        ui.soundOnInPlay = Art("soundOn");
        ui.soundOffInPlay = Art("soundOff");
        ui.musicOnInPlay = Art("musicOn");
        ui.musicOffInPlay = Art("musicOff");

        ui.getBaby = Button("GetBaby", play, false);
        ui.getBabyNumberText = Label("GetBabyNumber", ui.getBaby.transform);
        ui.skipButton = Button("SkipButton", play, false);
        ui.endGetBaby = Button("EndGetBabyButton", play, false);

        ui.chanceBackArea = Button("ChanceBackArea", play, false);
        ui.chanceToGetMoreBabyWindow = Button("ChanceToGetMoreBabyWindow", play, false);
        // Both chance windows give their texts the same names, CountDown and Label. Only their
        // parent tells them apart.
        ui.chanceToGetBabyCountDown = Label("CountDown", ui.chanceToGetMoreBabyWindow.transform);
        ui.chanceToGetBabyLabel = Label("Label", ui.chanceToGetMoreBabyWindow.transform, "MORE   BABIES?");
        ui.chanceToContinueWindow = Button("ChanceToContinueWindow", play, false);
        ui.chanceToContinueCountDown = Label("CountDown", ui.chanceToContinueWindow.transform);
        ui.chanceToContinueLabel = Label("Label", ui.chanceToContinueWindow.transform, "CONTINUE?");
        ui.continueCountDownText = Label("ContinueCountDown", play, "", false);
    }

    static void BuildResultUi(UIController ui, Transform c)
    {
        Transform result = (ui.gameOverSceneUi = Node("ResultUI", c, false)).transform;
        ui.scoreUiInResult = Node("ScoreUI", result, false);
        Label("ScoreLabel", ui.scoreUiInResult.transform, "SCORE");
        ui.scoreTextInResult = Label("Score", ui.scoreUiInResult.transform);
        ui.hiScoreUiInResult = Node("HiScoreUI", result, false);
        Label("HiScoreLabel", ui.hiScoreUiInResult.transform, "HI-SCORE");
        ui.hiScoreTextInResult = Label("HiScore", ui.hiScoreUiInResult.transform);
        ui.levelStatusUi = Node("LevelStatusUI", result, false);
        Label("LevelLabel", ui.levelStatusUi.transform, "LEVEL");
        ui.levelNumberText = Label("LevelNumber", ui.levelStatusUi.transform);
        ui.levelStatusText = Label("LevelStatus", ui.levelStatusUi.transform);
        // The replay button starts on the "replay" sprite. Both sprites are kept so the controller
        // can switch it to nextLevel.
        ui.replayButton = Pic("ReplayButton", result, true, "replay");
        ui.replayButtonSprite = Art("replay");
        ui.nextLevelButtonSprite = Art("nextLevel");
        // These buttons are stored nowhere. They exist so a click and a screenshot can find them;
        // they are active, but they only show once ResultUI is switched on.
        foreach (string name in new[] { "HomeButton", "LeaderboardButton", "FacebookButton", "TwitterButton" })
            Button(name, result);
        // The inner call makes the active WorldMapButton, and its inactive Exclamation child
        // becomes exclamationLandmarkInResult.
        ui.exclamationLandmarkInResult = Button("Exclamation", Button("WorldMapButton", result).transform, false);
        ui.noAdsEdgeButton = Button("NoAdsEdgeButton", result, false);
    }

    static void BuildMapUi(UIController ui, MapData map, Transform c, List<string> landmarkNames)
    {
        Transform mapUi = (ui.mapSceneUi = Node("MapUI", c, false)).transform;
        // The scroll view gets its pinchable scroll component from MapData on each visit.
        GameObject view = map.scrollView = ui.worldMapScrollView = Node("WorldMapScrollView", mapUi, false);
        Transform world = (map.worldMap = Node("WorldMap", view.transform)).transform;
        map.fogsAndBabies = Node("FogsAndBabies", world);
        map.landmarkShadow = new List<GameObject>();
        // There is one shadow per landmark, built active inside the world map and all named alike.
        for (int i = 0; i < Landmarks; i++) map.landmarkShadow.Add(Button("LandmarkShadow", world));
        map.lastIslandCover = Button("LastIslandCover", world);
        map.bigFog = Button("BigFog", world);

        GameObject population = Node("Population", mapUi, false);
        map.populationLabel = Label("PopulationLabel", population.transform);
        map.populationText = Label("PopulationNumber", population.transform);
        ui.showBabyButton = Pic("ShowBabyButton", mapUi, false, "showBaby");
        ui.showBaby = Art("showBaby");
        ui.showBabyX = Art("showBabyX");
        ui.worldMapButtons = new List<GameObject> { ui.showBabyButton.gameObject, Button("LandmarkListButton", mapUi, false) };
        // worldMapButtons and the other map objects are kept in separate lists, so the controller
        // can switch the buttons separately from the view and population.
        ui.worldMapSceneObjectsExceptForButtons = new List<GameObject> { view, population };

        // The landmark list: a scroll view whose content is the snapping carousel.
        GameObject list = map.landmarkScrollView = ui.landmarkScrollView = Prefabs.Ui("LandmarkScrollView", mapUi, typeof(ScrollRect));
        list.SetActive(false);
        GameObject content = Prefabs.Ui("LandmarkContent", list.transform, typeof(LandmarkScroller));
        ScrollRect scrollRect = list.GetComponent<ScrollRect>();
        scrollRect.content = (RectTransform)content.transform;
        // With vertical movement off, a swipe moves the carousel only along x.
        scrollRect.vertical = false;
        LandmarkScroller scroller = content.GetComponent<LandmarkScroller>();
        scroller.scrollRect = scrollRect;
        // The offset of 200 matches the 200 spacing of the landmarks built below.
        scroller.landmarkOffset = 200;
        scroller.snapSpeed = 10f;
        scroller.scaleOffset = 1f;
        scroller.scaleSpeed = 10f;
        scroller.landmarkName = new List<string>(landmarkNames);
        // Locked and unlocked sprite arrays are indexed by landmark, 0 to 20, like the landmarks
        // array.
        scroller.lockedSprites = Arts("landmarkLocked", Landmarks).ToArray();
        scroller.unlockedSprites = Arts("landmark", Landmarks).ToArray();
        scroller.landmarks = new GameObject[Landmarks];
        for (int i = 0; i < Landmarks; i++)
        {
            scroller.landmarks[i] = Pic("Landmark", content.transform, true, "landmarkLocked" + i).gameObject;
            // Landmark i sits at x = 200 * i, so the last one, number 20, is at x = 4000 inside
            // the content.
            scroller.landmarks[i].transform.localPosition = new Vector3(200f * i, 0f, 0f);
        }
        // The name and count texts hang from the scroll view rather than the content, so they stay
        // put while the carousel moves.
        scroller.landmarkNameText = Label("LandmarkName", list.transform);
        scroller.numberOfHoldText = Label("NumberOfHold", list.transform);
    }
}
