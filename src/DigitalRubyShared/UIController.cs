/*
 * Runs the game's UI screens from one persistent singleton: it shows the right scene root when a
 * scene loads, reacts to GameManager events in OnEvent, and handles button taps and the Android
 * back key. One int, nowStatus, holds the current UI_STATUS and decides what the back key,
 * reward-ad results and the failure window do. Most scene changes follow one pattern: FadeOut
 * darkens the screen, a coroutine waits 0.2 s, posts CLEAR_SCENE, records prevSceneNum and loads a
 * build index (0 main, 1 play, 2 result, 3 map), and OnLevelFinishedLoading fades back in. Level
 * select pages through levels fifteen at a time, and two reward-ad chance windows run countdowns
 * that end in SHOW_GET_BABY or GAME_OVER.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DigitalRubyShared
{
    /// <summary>
    /// Implements IListener so GameManager can call OnEvent; Start registers this instance for each
    /// event type the switch in OnEvent handles.
    /// </summary>
    public class UIController : MonoBehaviour, IListener
    {
        /// <summary>
        /// Main-menu objects that are shown and hidden as a group whenever settings, level select,
        /// the tutorial or a popup takes over the main scene.
        /// </summary>
        [Header("Normal Essential Objects")]
        public List<GameObject> mainSceneObjects = new List<GameObject>();
        public GameObject mainSceneUi;

        /// <summary>
        /// Settings panel contents; GoSettings shows them, and the back key, GoTutorial and
        /// ShowNoAdsWindow hide them.
        /// </summary>
        [Header("Settings Essential Objects")]
        public List<GameObject> settingsObjects = new List<GameObject>();

        [Header("Sound Resources")]
        public Image soundButtonInMain;
        public Sprite soundOnInMain, soundOffInMain;

        [Header("Music Resources")]
        public Image musicButtonInMain;
        public Sprite musicOnInMain, musicOffInMain;

        [Header("No Ads Button")]
        public Image noAdsButton;
        public Sprite noAdsClickableSprite, noAdsPurchasedArleadySprite;

        [Header("Google Play Sign-In/out Button")]
        public Image googlePlaySignInButton;
        public Sprite signedInSprite, signedOutSprite;

        [Header("HiScore Text")]
        public Text hiScoreTextInMain;

        [Header("User Level")]
        public Text levelTextInMain;

        [Header("Select Level Resources")]
        public GameObject selectLevelObjects;
        /// <summary>
        /// Slot backgrounds: indexes 0 to 5 are picked by level number in blocks of five levels,
        /// and index 6 marks a locked slot, which SelectLevelButton tests to ignore taps.
        /// </summary>
        public List<Sprite> selectLevelSprite = new List<Sprite>();
        /// <summary>
        /// Parallel with selectLevelNumber: slot i uses both lists at index i, and this list's
        /// count sets how many slots ShowSelectLevel fills per page.
        /// </summary>
        public List<Image> selectLevelObjectImage = new List<Image>();
        public List<Text> selectLevelNumber = new List<Text>();
        /// <summary>
        /// Slot index of the last tap, used to spot a second tap on the same slot; -1 means no slot
        /// has been tapped.
        /// </summary>
        private int prevSelectedButtonNumber = -1;
        /// <summary>
        /// Zero-based level index that picks the page: the page starts at selectLevelPointer / 15 *
        /// 15 + 1, so 0 to 14 show level 1 onward and 15 to 29 show level 16 onward.
        /// </summary>
        private int selectLevelPointer = 1;
        /// <summary>
        /// Set by ShowSelectLevel when the shown page holds any locked slot; it stops paging right
        /// and the right arrow's idle nudge.
        /// </summary>
        private bool isLastPageOfSelectLevel;
        public GameObject toLeftSelectLevelButtonImage, toRightSelectLevelButtonImage;
        /// <summary>
        /// Home positions of the two arrows, captured in Awake; the idle and click animations move
        /// the arrows away from these and ease them back.
        /// </summary>
        private Vector3 leftSelectLevelPos = new Vector3(), rightSelectLevelPos = new Vector3();
        public Image selectedBox;
        /// <summary>
        /// Frames cycled every 0.1 s by SelectedBoxAnimation while the highlight box is visible.
        /// </summary>
        public List<Sprite> selectedBoxSprite = new List<Sprite>();
        /// <summary>
        /// Created on the first GoSelectLevel call and kept for the life of this object.
        /// </summary>
        private SwipeGestureRecognizer gestureR;

        [Header("Normal Essential Objects")]
        public GameObject playSceneUi;
        /// <summary>
        /// In-play controls; pausing, dying, succeeding and the chance windows hide them, and
        /// resuming or the continue countdown shows them again.
        /// </summary>
        public List<GameObject> playSceneObjects = new List<GameObject>();
        public List<GameObject> pauseObjects = new List<GameObject>();

        [Header("Score Resources")]
        public Text scoreText;
        public Text hiScoreText;
        public Text hiScoreLabel;
        /// <summary>
        /// Visible only in infinite mode; level mode hides it again after each activation of
        /// playSceneObjects.
        /// </summary>
        public GameObject scoreUI;

        [Header("Sound Resources")]
        public Image soundButtonInPlay;
        public Sprite soundOnInPlay, soundOffInPlay;

        [Header("Music Resources")]
        public Image musicButtonInPlay;
        public Sprite musicOnInPlay, musicOffInPlay;

        [Header("Getting Baby Resources")]
        public GameObject getBaby;
        /// <summary>
        /// Shown five seconds after SUCCESS by ShowSkipButton.
        /// </summary>
        public GameObject skipButton;
        public GameObject endGetBaby;
        public Text getBabyNumberText;
        public GameObject newLabel;

        [Header("Chance to Get Baby Resources")]
        public GameObject chanceBackArea;
        public GameObject chanceToGetMoreBabyWindow;
        public Text chanceToGetBabyCountDown;
        public Text chanceToGetBabyLabel;

        [Header("Chance to Continue Resource")]
        public GameObject chanceToContinueWindow;
        public Text chanceToContinueCountDown;
        public Text chanceToContinueLabel;
        /// <summary>
        /// Shows 3, 2, 1 during ContinueCountDown before play resumes.
        /// </summary>
        public Text continueCountDownText;

        [Header("Normal Essential Objects")]
        public GameObject gameOverSceneUi;

        [Header("Score Resources")]
        public GameObject scoreUiInResult;
        public Text scoreTextInResult;
        public GameObject hiScoreUiInResult;
        public Text hiScoreTextInResult;

        [Header("Result Resources")]
        public GameObject levelStatusUi;
        public Text levelNumberText;
        /// <summary>
        /// Set to "CLEARED!" or "TRY   AGAIN.." by the RESULT_* events.
        /// </summary>
        public Text levelStatusText;
        public Image replayButton;
        public Sprite replayButtonSprite;
        public Sprite nextLevelButtonSprite;
        /// <summary>
        /// Shown on the result screen only while no-ads has not been bought.
        /// </summary>
        public GameObject noAdsEdgeButton;

        [Header("Normal Essential Objects")]
        public GameObject mapSceneUi;
        public List<GameObject> worldMapButtons;
        public List<GameObject> worldMapSceneObjectsExceptForButtons;
        public Image showBabyButton;
        /// <summary>
        /// Which sprite goes with which value of GameManager.isBabyVisible is set in GO_WORLD_MAP
        /// and ShowBaby.
        /// </summary>
        public Sprite showBaby, showBabyX;

        [Header("ScrollView Resources")]
        public GameObject worldMapScrollView;
        public GameObject landmarkScrollView;

        [Header("TutorialResources")]
        public GameObject tutorial;
        /// <summary>
        /// The main scene steps through all pages with one mark sprite per page; the play scene
        /// uses pages 0 and 1 with the half mark sprites on level 1, and page 2 alone on level 6.
        /// </summary>
        public List<GameObject> tutorialPage;
        public GameObject tutorialPageMark;
        public List<Sprite> tutorialPageMarkSprite;
        public List<Sprite> tutorialPageMarkSpriteHalf;

        [Header("NewLandmarkResources")]
        public GameObject noticeWindow;
        public GameObject newLandmarkWindow;
        /// <summary>
        /// Indexed by the values in GameManager.newLandmarkList, which also index
        /// GameManager.landmarkName.
        /// </summary>
        public List<GameObject> landmarkUIGameObject;
        public Text landmarkNameText;
        public Text newLandmarkLabelText;

        [Header("InfiniteModeLockedResources")]
        public GameObject infiniteModeLockedWindow;

        [Header("Exclamations")]
        public GameObject exclamationLandmarkInMain;
        public GameObject exclamationLandmarkInResult;
        public GameObject exclamationInfiniteMode;

        [Header("ByeByeResource")]
        public GameObject byeBye;

        [Header("FailWindow for reward ADs")]
        public GameObject rewardAdFailedWindow;

        [Header("NoAdsResource")]
        public GameObject noAdsWindow;
        public GooglePlayManager gpgsMgrScript;

        /// <summary>
        /// Stored as an int in nowStatus; together with the scene build index it decides what the
        /// back key and the reward-ad results do.
        /// </summary>
        public enum UI_STATUS
        {
            MAIN,
            SETTINGS,
            SELECT_LEVEL,
            PLAY,
            GAME_OVER,
            PAUSED,
            SHOW_GET_BABY,
            WORLD_MAP,
            LANDMARK,
            TUTORIAL,
            NOTICE_NEW_LANDMARK,
            NOTICE_INFINITE_MODE_DISABLED,
            BYE_BYE,
            CHANCE_TO_GET_MORE_BABY,
            CHANCE_TO_CONTINUE,
            NO_ADS_WINDOW
        }

        /// <summary>
        /// The single live controller; Awake fills it and destroys any later copy.
        /// </summary>
        private static UIController instance = null;

        private const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
        private const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";
        private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";

        /// <summary>
        /// Full-screen overlay: FadeOut raises its alpha to 1 before a scene change and FadeIn
        /// lowers it to 0 after the load.
        /// </summary>
        public Image fadingBlack;

        public GameObject comingSoon;
        /// <summary>
        /// Kept so CloseComingSoon can stop the same coroutine run that ComingSoon started.
        /// </summary>
        private IEnumerator showComingSoon;

        public GameObject uiBackground;
        public GameObject backButton;

        private bool isComingSoonActive;
        private bool isHardwareKey;
        /// <summary>
        /// Holds a UI_STATUS value; starts at 0, which is MAIN.
        /// </summary>
        private int nowStatus = 0;
        /// <summary>
        /// Gates ClickBackButton; BackBlocker and FadeIn clear it during transitions so one back
        /// press cannot act twice.
        /// </summary>
        private bool isBackAble = false;
        /// <summary>
        /// True while BothMoveSelectButtonAnimation runs, so reopening level select does not start
        /// a second loop.
        /// </summary>
        private bool isButtonAnimationOn = false;
        /// <summary>
        /// Stops GET_SCORE from starting ShowNewLabel more than once per play; cleared on GO_PLAY
        /// and on each scene load.
        /// </summary>
        private bool isNewScoreLabelOn;
        /// <summary>
        /// Shared by both chance windows: false until the pop animation ends and again once a
        /// choice is made, so late taps are ignored.
        /// </summary>
        private bool isInteractableAdButton;

        /// <summary>
        /// Kept so the countdown can be stopped with StopCoroutine when the player closes the
        /// window or picks the ad.
        /// </summary>
        private IEnumerator ChanceToGetMoreBaby;
        private IEnumerator ChanceToContinue;

        /// <summary>
        /// Lets GAME_OVER start OutPlay only once per scene; reset on each scene load.
        /// </summary>
        private bool isGameOver;

        public void ShareToFacebook(string linkParameter, string nameParameter, string captionParameter, string descriptionParameter, string pictureParameter, string redirectParameter)
        {
            Application.OpenURL(FACEBOOK_URL + "?app_id=" + FACEBOOK_APP_ID + "" +
                "&link=" + WWW.EscapeURL(linkParameter) + "" +
                "&name=" + WWW.EscapeURL(nameParameter) + "" +
                "&caption=" + WWW.EscapeURL(captionParameter) + "" +
                "&description=" + WWW.EscapeURL(descriptionParameter) + "" +
                "&picture=" + WWW.EscapeURL(pictureParameter) + "" +
                "&redirect_uri=" + WWW.EscapeURL(redirectParameter));
        }

        /// <summary>
        /// Builds a tweet-intent query from the escaped text and language code and opens it with
        /// Application.OpenURL.
        /// </summary>
        public void ShareToTwitter(string textToDisplay, string language)
        {
            Application.OpenURL(TWITTER_ADDRESS +
                "?text=" + WWW.EscapeURL(textToDisplay) +
                "&lang=" + WWW.EscapeURL(language));
        }
        /// <summary>
        /// Shares fixed text from the main scene, or the current score from the result scene; in
        /// other scenes only the click sound plays.
        /// </summary>
        public void OnBtnFaceBook()
        {
            ClickSound();
            if (SceneManager.GetActiveScene().buildIndex == 0) //MAIN
                ShareToFacebook("https://play.google.com/store/apps/details?id=com.Alvetro.Froggylove", "Froggy Love", "Try to reach 500 score....", "If you reach 1000 score, you are really a genius and a master of concentration.", "https://images.example/froggy-love.png", "http://www.facebook.com");
            else if (SceneManager.GetActiveScene().buildIndex == 2) //RESULT
                ShareToFacebook("https://play.google.com/store/apps/details?id=com.Alvetro.Froggylove", "Froggy Love", "Check out My Hi-Score: ", GameManager.Instance.score.ToString(), "https://images.example/froggy-love.png", "http://www.facebook.com");
        }
        /// <summary>
        /// Posts the hi-score in infinite mode and the user level otherwise; the three language
        /// branches differ only in the language code passed.
        /// </summary>
        public void OnBtnTwitter()
        {
            ClickSound();
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                if (GameManager.Instance.isInfinite)
                    ShareToTwitter("My Hi-Score: " + GameManager.Instance.HiScore + "...!! " + "\"Froggy Love\" https://froggylove.example/FL", "kor");
                else
                    ShareToTwitter("My Level: " + GameManager.Instance.userLevel + "...!! " + "\"Froggy Love\" https://froggylove.example/FL", "kor");
            }
            else if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                if (GameManager.Instance.isInfinite)
                    ShareToTwitter("My Hi-Score: " + GameManager.Instance.HiScore + "...!! " + "\"Froggy Love\" https://froggylove.example/FL", "jap");
                else
                    ShareToTwitter("My Level: " + GameManager.Instance.userLevel + "...!! " + "\"Froggy Love\" https://froggylove.example/FL", "jap");
            }
            else
            {
                if (GameManager.Instance.isInfinite)
                    ShareToTwitter("My Hi-Score: " + GameManager.Instance.HiScore + "...!! " + "\"Froggy Love\" https://froggylove.example/FL", "en");
                else
                    ShareToTwitter("My Level: " + GameManager.Instance.userLevel + "...!! " + "\"Froggy Love\" https://froggylove.example/FL", "en");
            }
        }

        public static UIController Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Keeps one controller across scene loads: a later copy is destroyed at once and returns
        /// before touching the shared instance.
        /// </summary>
        private void Awake()
        {
            if (instance)
            {
                // DestroyImmediate removes the copy before its Start can run, so event listeners
                // are registered only by the surviving instance.
                DestroyImmediate(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);

            if (comingSoon != null)
                comingSoon.SetActive(false);

            // Captured once so the arrows can always be put back at their home spots after an
            // animation or on reopening level select.
            leftSelectLevelPos = toLeftSelectLevelButtonImage.transform.localPosition;
            rightSelectLevelPos = toRightSelectLevelButtonImage.transform.localPosition;
        }

        private void OnEnable()
        {
            // Paired with the removal in OnDisable so a disabled controller gets no sceneLoaded
            // callbacks.
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }

        /// <summary>
        /// Runs after each scene load: closes popups, hides all four scene roots, then shows the
        /// one for the loaded build index; a build index not in the switch leaves all four hidden.
        /// </summary>
        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            noAdsWindow.SetActive(false);
            uiBackground.SetActive(false);
            // Cleared so the next GAME_OVER in this scene can start OutPlay.
            isGameOver = false;

            mainSceneUi.SetActive(false);
            playSceneUi.SetActive(false);
            gameOverSceneUi.SetActive(false);
            backButton.SetActive(false);
            mapSceneUi.SetActive(false);

            StartCoroutine(FadeIn());
            switch (SceneManager.GetActiveScene().buildIndex)
            {
                case 0: //main
                    mainSceneUi.SetActive(true);
                    break;
                case 1: //play
                    playSceneUi.SetActive(true);
                    break;
                case 2: //result
                    gameOverSceneUi.SetActive(true);
                    break;
                case 3: //map
                    mapSceneUi.SetActive(true);
                    break;
            }
            newLabel.SetActive(false);
            isNewScoreLabelOn = false;
            infiniteModeLockedWindow.SetActive(false);

            // Also blocks the back key for 0.19 s; FadeIn keeps it blocked for its own 0.2 s plus
            // a frame, so the later of the two reopens it.
            StartCoroutine(BackBlocker());
        }

        /// <summary>
        /// Fades the overlay out after a load and only then allows the back key again.
        /// </summary>
        IEnumerator FadeIn()
        {
            isBackAble = false;
            // Waits one frame before starting the tween.
            yield return null;
            fadingBlack.DOFade(0, 0.2f);
            yield return new WaitForSeconds(0.2f);
            isBackAble = true;
            // Deactivated after the fade so the transparent overlay no longer sits over the UI.
            fadingBlack.gameObject.SetActive(false);
        }

        /// <summary>
        /// Callers wait 0.2 s, the tween's length, before loading the next scene, so the load
        /// happens behind a black screen.
        /// </summary>
        void FadeOut()
        {
            fadingBlack.gameObject.SetActive(true);
            fadingBlack.DOFade(1, 0.2f);
        }

        /// <summary>
        /// Registers for GameManager events once; because this object persists, the registrations
        /// last across scenes.
        /// </summary>
        private void Start()
        {
            nowStatus = (int)UI_STATUS.MAIN;
            GameManager.Instance.AddListener(EVENT_TYPE.GO_MAIN, this);
            GameManager.Instance.AddListener(EVENT_TYPE.OUT_MAIN, this);
            GameManager.Instance.AddListener(EVENT_TYPE.GO_PLAY, this);
            GameManager.Instance.AddListener(EVENT_TYPE.BILLY_IS_COMING, this);
            GameManager.Instance.AddListener(EVENT_TYPE.READY_TO_START, this);
            GameManager.Instance.AddListener(EVENT_TYPE.INFINITE_MODE, this);
            GameManager.Instance.AddListener(EVENT_TYPE.NORMAL_PLAY_MODE, this);
            GameManager.Instance.AddListener(EVENT_TYPE.DIE, this);
            GameManager.Instance.AddListener(EVENT_TYPE.GET_SCORE, this);
            GameManager.Instance.AddListener(EVENT_TYPE.SUCCESS, this);
            GameManager.Instance.AddListener(EVENT_TYPE.BILLY_TO_AMY, this);
            GameManager.Instance.AddListener(EVENT_TYPE.BILLY_TO_ALEX, this);
            GameManager.Instance.AddListener(EVENT_TYPE.SHOW_GET_BABY, this);
            GameManager.Instance.AddListener(EVENT_TYPE.GAME_OVER, this);
            GameManager.Instance.AddListener(EVENT_TYPE.GO_RESULT, this);
            GameManager.Instance.AddListener(EVENT_TYPE.RESULT_SUCCESS, this);
            GameManager.Instance.AddListener(EVENT_TYPE.RESULT_FALL, this);
            GameManager.Instance.AddListener(EVENT_TYPE.RESULT_DIE, this);
            GameManager.Instance.AddListener(EVENT_TYPE.RESULT_BILLY, this);
            GameManager.Instance.AddListener(EVENT_TYPE.RESULT_INFINITE, this);
            GameManager.Instance.AddListener(EVENT_TYPE.GO_WORLD_MAP, this);
            GameManager.Instance.AddListener(EVENT_TYPE.SHOW_TUTORIAL_IN_PLAY, this);
            GameManager.Instance.AddListener(EVENT_TYPE.REWARD_AD_FINISHED, this);
            GameManager.Instance.AddListener(EVENT_TYPE.REWARD_AD_SKIPPED, this);
            GameManager.Instance.AddListener(EVENT_TYPE.REWARD_AD_FAILED, this);
            GameManager.Instance.AddListener(EVENT_TYPE.CHANCE_TO_GET_MORE_BABY, this);
            GameManager.Instance.AddListener(EVENT_TYPE.CHANCE_TO_CONTINUE, this);
            GameManager.Instance.AddListener(EVENT_TYPE.CONTINUE_COUNTDOWN, this);
            GameManager.Instance.AddListener(EVENT_TYPE.NO_ADS_ACTIVATE, this);
            GameManager.Instance.AddListener(EVENT_TYPE.GPGS_SIGNIN_COMPLETE, this);

            StartCoroutine(FadeIn());
            StartCoroutine(BackBlocker());
        }

        /// <summary>
        /// On Android the Escape key is the system back key, routed to the same handler as the
        /// on-screen back button.
        /// </summary>
        private void Update()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Marks the next ClickSound call as coming from the hardware key so it stays
                    // silent.
                    isHardwareKey = true;

                    ClickBackButton();

                    //disable back button detection for few seconds, so we don't get more than one back button pressed in one transition
                    StartCoroutine(BackBlocker());
                }
            }
        }

        /// <summary>
        /// Shows each object in the list, skipping entries that compare equal to null under Unity's
        /// object equality, such as destroyed objects.
        /// </summary>
        void ActivateObjects(List<GameObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].Equals(null))
                    list[i].SetActive(true);
            }
        }

        /// <summary>
        /// Hides each object in the list with the same null skip as ActivateObjects.
        /// </summary>
        void DeactivateObjects(List<GameObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].Equals(null))
                    list[i].SetActive(false);
            }
        }

        /// <summary>
        /// Blocks ClickBackButton for 0.19 s, then reopens it.
        /// </summary>
        IEnumerator BackBlocker()
        {
            isBackAble = false;
            yield return new WaitForSeconds(0.19f);
            isBackAble = true;
            // Also clears the hardware-key flag, so a back action that never called ClickSound
            // does not silence the next tap.
            isHardwareKey = false;
        }

        /// <summary>
        /// Posts CLICK only for on-screen taps with sound on, then clears the flag so only the
        /// first click after a back-key press is silent.
        /// </summary>
        void ClickSound()
        {
            if (!isHardwareKey && GameManager.Instance.isSoundOn)
                GameManager.Instance.PostNotification(EVENT_TYPE.CLICK, this);
            isHardwareKey = false;
        }
        /// <summary>
        /// Dispatches the back action on the active scene first and nowStatus second; any status
        /// not listed for a scene does nothing.
        /// </summary>
        public void ClickBackButton()
        {
            // False during fades and for 0.19 s after a press or scene change.
            if (!isBackAble)
                return;

            switch (SceneManager.GetActiveScene().buildIndex)
            {
                case 0: //main
                    switch (nowStatus)
                    {
                        case (int)UI_STATUS.NOTICE_INFINITE_MODE_DISABLED:
                            EndInfiniteModeLocked();
                            break;
                        case (int)UI_STATUS.MAIN:
                            // From the bare main menu the back key opens the quit confirmation
                            // instead of leaving a screen.
                            ShowByeBye();
                            break;
                        case (int)UI_STATUS.SETTINGS:
                            ClickSound();
                            DeactivateObjects(settingsObjects);
                            uiBackground.SetActive(false);
                            backButton.SetActive(false);

                            ActivateObjects(mainSceneObjects);
                            nowStatus = (int)UI_STATUS.MAIN;
                            break;
                        case (int)UI_STATUS.SELECT_LEVEL:
                            ClickSound();
                            selectLevelObjects.SetActive(false);
                            backButton.SetActive(false);

                            ActivateObjects(mainSceneObjects);
                            nowStatus = (int)UI_STATUS.MAIN;
                            break;
                        // The main-scene tutorial is opened from settings, so closing it goes back
                        // to settings.
                        case (int)UI_STATUS.TUTORIAL:
                            for (int i = 0; i < tutorialPage.Count; i++)
                            {
                                tutorialPage[i].SetActive(false);
                            }
                            tutorialPageMark.SetActive(false);
                            tutorial.SetActive(false);
                            GoSettings();
                            break;
                        case (int)UI_STATUS.BYE_BYE:
                            NoByeBye(false);
                            break;
                        case (int)UI_STATUS.NO_ADS_WINDOW:
                            CloseNoAdsWindow();
                            break;
                    }
                    break;
                case 1: //play
                    switch (nowStatus)
                    {
                        // Closes the in-play tutorial and returns to play; the click sound stays
                        // silent when the hardware key caused this.
                        case (int)UI_STATUS.TUTORIAL:
                            for (int i = 0; i < tutorialPage.Count; i++)
                            {
                                tutorialPage[i].SetActive(false);
                            }
                            tutorialPageMark.SetActive(false);
                            tutorial.SetActive(false);
                            ClickSound();
                            backButton.SetActive(false);
                            nowStatus = (int)UI_STATUS.PLAY;
                            GameManager.Instance.isTutorial = false;
                            break;
                        case (int)UI_STATUS.PLAY:
                            // Pauses only when the first in-play control is visible, so the back
                            // key does nothing while controls are hidden, such as during a
                            // game-over sequence; in PAUSED it does nothing either.
                            if (playSceneObjects[0].activeSelf)
                                Pause();
                            break;
                        case (int)UI_STATUS.SHOW_GET_BABY:
                            EndGetBaby();
                            break;
                    }
                    break;
                // On the result screen every status except the no-ads window goes back to the main
                // scene.
                case 2: //result
                    switch (nowStatus)
                    {
                        case (int)UI_STATUS.NO_ADS_WINDOW:
                            CloseNoAdsWindow();
                            break;
                        default:
                            OutResultScene();
                            break;
                    }
                    break;
                case 3: //map
                    switch (nowStatus)
                    {
                        case (int)UI_STATUS.WORLD_MAP:
                            OutWorldMap();
                            break;
                        // Closes the landmark list and gives control back to the map buttons and
                        // pinch scrolling.
                        case (int)UI_STATUS.LANDMARK:
                            ClickSound();
                            for (int i = 0; i < worldMapButtons.Count; i++)
                                worldMapButtons[i].SetActive(true);
                            landmarkScrollView.SetActive(false);
                            worldMapScrollView.gameObject.GetComponent<PinchableScrollRect>().enabled = true;
                            nowStatus = (int)UI_STATUS.WORLD_MAP;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens settings and syncs every toggle sprite with the current state before showing them.
        /// </summary>
        public void GoSettings()
        {
            ClickSound();

            DeactivateObjects(mainSceneObjects);
            uiBackground.SetActive(true);
            backButton.SetActive(true);

            Scene scene = SceneManager.GetActiveScene();
            // Sound and music sprites are refreshed only in the main scene; the no-ads and sign-in
            // sprites are refreshed wherever this runs.
            switch (scene.buildIndex)
            {
                case 0: //main
                    if (GameManager.Instance.isSoundOn)
                        soundButtonInMain.sprite = soundOnInMain;
                    else
                        soundButtonInMain.sprite = soundOffInMain;

                    if (GameManager.Instance.isMusicOn)
                        musicButtonInMain.sprite = musicOnInMain;
                    else
                        musicButtonInMain.sprite = musicOffInMain;
                    break;
            }
            ActivateObjects(settingsObjects);
            if (GameManager.Instance.isNoAdsActive)
                noAdsButton.sprite = noAdsPurchasedArleadySprite;
            else
                noAdsButton.sprite = noAdsClickableSprite;

            if (gpgsMgrScript.isSignIn())
                googlePlaySignInButton.sprite = signedInSprite;
            else
                googlePlaySignInButton.sprite = signedOutSprite;

            nowStatus = (int)UI_STATUS.SETTINGS;
        }

        /// <summary>
        /// Sets timeScale to 0, which also stalls WaitForSeconds coroutines and time-scaled tweens
        /// until Resume or QuitGameGoMain restores it.
        /// </summary>
        public void Pause()
        {
            GameManager.Instance.isPaused = true;
            Time.timeScale = 0;

            ClickSound();

            // Swaps the play controls for the pause panel and syncs the play-scene sound and music
            // sprites.
            DeactivateObjects(playSceneObjects);
            uiBackground.SetActive(true);
            Scene scene = SceneManager.GetActiveScene();
            switch (scene.buildIndex)
            {
                case 1: //play
                    if (GameManager.Instance.isSoundOn)
                        soundButtonInPlay.sprite = soundOnInPlay;
                    else
                        soundButtonInPlay.sprite = soundOffInPlay;

                    if (GameManager.Instance.isMusicOn)
                        musicButtonInPlay.sprite = musicOnInPlay;
                    else
                        musicButtonInPlay.sprite = musicOffInPlay;
                    break;
            }
            ActivateObjects(pauseObjects);
            nowStatus = (int)UI_STATUS.PAUSED;
        }

        /// <summary>
        /// Undoes Pause in reverse order: panel hidden, controls shown, then time and the paused
        /// flag restored.
        /// </summary>
        public void Resume()
        {
            ClickSound();

            DeactivateObjects(pauseObjects);
            uiBackground.SetActive(false);
            ActivateObjects(playSceneObjects);
            // ActivateObjects may have shown the score panel again, so level mode hides it once
            // more.
            if (!GameManager.Instance.isInfinite)
                scoreUI.gameObject.SetActive(false);

            nowStatus = (int)UI_STATUS.PLAY;
            Time.timeScale = 1;
            GameManager.Instance.isPaused = false;
        }

        /// <summary>
        /// Flips the sound flag, saves it with ES2 and updates the sprite for the current scene.
        /// </summary>
        public void SoundOnOff()
        {
            if (GameManager.Instance.isSoundOn)
                GameManager.Instance.isSoundOn = false;
            else
                GameManager.Instance.isSoundOn = true;
            ES2.Save(GameManager.Instance.isSoundOn, "isSoundOn");

            switch (SceneManager.GetActiveScene().buildIndex)
            {
                case 0: //main
                    if (GameManager.Instance.isSoundOn)
                        soundButtonInMain.sprite = soundOnInMain;
                    else
                        soundButtonInMain.sprite = soundOffInMain;
                    break;
                case 1: //play
                    if (GameManager.Instance.isSoundOn)
                        soundButtonInPlay.sprite = soundOnInPlay;
                    else
                        soundButtonInPlay.sprite = soundOffInPlay;
                    break;
            }
            // Called after the flip, so turning sound on plays a click and turning it off stays
            // silent.
            ClickSound();
        }

        /// <summary>
        /// Plays the click before flipping music; the click depends on the sound flag, not on
        /// music.
        /// </summary>
        public void MusicOnOff()
        {
            ClickSound();
            if (GameManager.Instance.isMusicOn)
            {
                GameManager.Instance.isMusicOn = false;
                GameManager.Instance.PostNotification(EVENT_TYPE.MUSIC_OFF, this);
            }
            else
            {
                GameManager.Instance.isMusicOn = true;
                GameManager.Instance.PostNotification(EVENT_TYPE.MUSIC_ON, this);
            }
            // Saved under "isMusicOn" so the choice outlasts the session.
            ES2.Save(GameManager.Instance.isMusicOn, "isMusicOn");

            switch (SceneManager.GetActiveScene().buildIndex)
            {
                case 0: //main
                    if (GameManager.Instance.isMusicOn)
                        musicButtonInMain.sprite = musicOnInMain;
                    else
                        musicButtonInMain.sprite = musicOffInMain;
                    break;
                case 1: //play
                    if (GameManager.Instance.isMusicOn)
                        musicButtonInPlay.sprite = musicOnInPlay;
                    else
                        musicButtonInPlay.sprite = musicOffInPlay;
                    break;
            }
        }

        /// <summary>
        /// Leaves play from the pause panel and returns to the main scene.
        /// </summary>
        public void QuitGame()
        {
            ClickSound();
            // Set before the fade so the GAME_OVER handler returns early and cannot send this quit
            // to the result scene.
            GameManager.Instance.isQuitting = true;
            StartCoroutine(QuitGameGoMain());
        }

        /// <summary>
        /// Posts QUIT_GAME, fades out, then resets mode flags and loads scene 0.
        /// </summary>
        private IEnumerator QuitGameGoMain()
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.QUIT_GAME, this);

            FadeOut();

            // Time must run again before the WaitForSeconds below, or the wait never ends at
            // timeScale 0.
            Time.timeScale = 1;
            GameManager.Instance.isPaused = false;
            yield return new WaitForSeconds(0.2f);

            GameManager.Instance.PostNotification(EVENT_TYPE.CLEAR_SCENE, this);

            GameManager.Instance.isInfinite = false;
            GameManager.Instance.isPlayingBgmNow = false;

            // Records the scene being left; OutWorldMapToMain reads prevSceneNum to choose where
            // to return.
            GameManager.Instance.prevSceneNum = SceneManager.GetActiveScene().buildIndex;
            StartCoroutine(BackBlocker());
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Shows the coming-soon notice for three seconds; the run is stored so it can be cut
        /// short.
        /// </summary>
        public void ComingSoon()
        {
            ClickSound();
            showComingSoon = ShowComingSoon();
            StartCoroutine(showComingSoon);
        }
        private IEnumerator ShowComingSoon()
        {
            comingSoon.SetActive(true);
            isComingSoonActive = true;

            yield return new WaitForSeconds(3f);

            comingSoon.SetActive(false);
            isComingSoonActive = false;
        }

        /// <summary>
        /// Stops the pending three-second timer only while the notice is visible, then hides it.
        /// </summary>
        public void CloseComingSoon()
        {
            if (comingSoon.activeSelf)
            {
                StopCoroutine(showComingSoon);
                comingSoon.SetActive(false);
                isComingSoonActive = false;
            }
        }

        /// <summary>
        /// Opens level select on the page holding the last chosen level, starts the arrow idle
        /// animation and creates the swipe recognizer once.
        /// </summary>
        public void GoSelectLevel()
        {
            ClickSound();
            DeactivateObjects(mainSceneObjects);
            backButton.SetActive(true);

            selectLevelObjects.SetActive(true);

            // Example: lastSelectedLevel 20 gives pointer 19, so the page shows levels 16 to 30.
            selectLevelPointer = GameManager.Instance.lastSelectedLevel - 1;
            // Hides any highlight left from an earlier visit, so the first tap only selects.
            selectedBox.gameObject.SetActive(false);
            ShowSelectLevel();

            nowStatus = (int)UI_STATUS.SELECT_LEVEL;

            // Puts the arrows back at their home spots in case a tween was left midway when the
            // screen closed.
            toLeftSelectLevelButtonImage.transform.localPosition = leftSelectLevelPos;
            toRightSelectLevelButtonImage.transform.localPosition = rightSelectLevelPos;

            if (!isButtonAnimationOn)
                StartCoroutine(BothMoveSelectButtonAnimation());

            // The recognizer is made and added once; each one added would turn a page per swipe.
            if (gestureR != null)
                return;

            // DirectionThreshold 0 lets any angle through; Swipe_Updated does its own angle test.
            gestureR = new SwipeGestureRecognizer();
            gestureR.MinimumDistanceUnits = 0.25f;
            gestureR.Updated += Swipe_Updated;
            gestureR.DirectionThreshold = 0.0f; // allow a swipe in any direction

            FingersScript.Instance.AddGesture(gestureR);
        }

        /// <summary>
        /// Loops while level select is open: nudges the arrows outward, eases them back, then waits
        /// about a second before repeating.
        /// </summary>
        IEnumerator BothMoveSelectButtonAnimation()
        {
            while (nowStatus == (int)UI_STATUS.SELECT_LEVEL)
            {
                isButtonAnimationOn = true;

                // The left arrow moves only when a previous page exists, and the right one only
                // when the page is not the last.
                if (selectLevelPointer - 15 >= 0)
                    toLeftSelectLevelButtonImage.transform.DOBlendableMoveBy(new Vector3(-16f, 0, 0), 0.12f).SetEase(Ease.InQuad);

                if (!isLastPageOfSelectLevel)
                    toRightSelectLevelButtonImage.transform.DOBlendableMoveBy(new Vector3(16f, 0, 0), 0.12f).SetEase(Ease.InQuad);

                yield return new WaitForSeconds(0.2f);

                // Eases each arrow back to its home x only when it has moved away from its home
                // position.
                if (toLeftSelectLevelButtonImage.transform.localPosition != leftSelectLevelPos)
                    toLeftSelectLevelButtonImage.transform.DOLocalMoveX(leftSelectLevelPos.x, 0.22f).SetEase(Ease.OutCubic);

                if (toRightSelectLevelButtonImage.transform.localPosition != rightSelectLevelPos)
                    toRightSelectLevelButtonImage.transform.DOLocalMoveX(rightSelectLevelPos.x, 0.22f).SetEase(Ease.OutCubic);

                yield return new WaitForSeconds(0.24f);

                // Checked after each wait so the flag is cleared as soon as the screen closes.
                if (nowStatus != (int)UI_STATUS.SELECT_LEVEL)
                {
                    isButtonAnimationOn = false;
                    yield break;
                }

                yield return new WaitForSeconds(1f);

                if (nowStatus != (int)UI_STATUS.SELECT_LEVEL)
                {
                    isButtonAnimationOn = false;
                    yield break;
                }
            }
        }

        /// <summary>
        /// Fills each slot with its level number and sprite, locking slots above userLevel and
        /// marking the page as last when any slot is locked.
        /// </summary>
        void ShowSelectLevel()
        {
            isLastPageOfSelectLevel = false;
            for (int i = 0; i < selectLevelObjectImage.Count; i++)
            {
                // Example: pointer 19 gives 19 / 15 * 15 + 1 = 16, so slot 0 is level 16 and slot
                // 14 is level 30.
                int levelNumber = selectLevelPointer / 15 * 15 + 1 + i;
                // Locked slots get an empty label and sprite 6; with userLevel 20 on the page from
                // 16, slots 5 onward are locked.
                if (levelNumber > GameManager.Instance.userLevel)
                {
                    selectLevelNumber[i].text = string.Empty;
                    selectLevelObjectImage[i].sprite = selectLevelSprite[6];
                    if (!isLastPageOfSelectLevel)
                        isLastPageOfSelectLevel = true;
                }
                else
                {
                    selectLevelNumber[i].text = levelNumber.ToString();
                    // Cycles sprites 0 to 5 in blocks of five: levels 1 to 5 use index 1, 6 to 10
                    // index 2, 26 to 30 index 0, and 31 wraps back to 1.
                    selectLevelObjectImage[i].sprite = selectLevelSprite[((levelNumber - 1) / 5 + 1) % 6];
                }
            }
        }

        /// <summary>
        /// First tap on an unlocked slot moves the highlight there; a second tap on the same slot
        /// while highlighted starts that level.
        /// </summary>
        public void SelectLevelButton(int selectedNumber)
        {
            // Sprite 6 is set only on locked slots, so tapping one does nothing.
            if (selectLevelObjectImage[selectedNumber].sprite == selectLevelSprite[6])
                return;

            ClickSound();
            if (selectedBox.gameObject.activeSelf && prevSelectedButtonNumber == selectedNumber)
            {
                // The level number comes back from the button label, which ShowSelectLevel filled
                // with levelNumber.
                GameManager.Instance.gameLevel = int.Parse(selectLevelNumber[selectedNumber].text);
                GameManager.Instance.lastSelectedLevel = GameManager.Instance.gameLevel;
                ES2.Save(GameManager.Instance.lastSelectedLevel, "lastSelectedLevel");

                selectedBox.gameObject.SetActive(false);
                GoPlayScene();
            }
            else
            {
                // Remembers this slot so the next tap can be compared with it.
                prevSelectedButtonNumber = selectedNumber;
                // The frame animation starts only when the box becomes visible, so moving a
                // visible box does not start a second loop.
                if (!selectedBox.gameObject.activeSelf)
                {
                    selectedBox.gameObject.SetActive(true);
                    StartCoroutine(SelectedBoxAnimation());
                }
                selectedBox.transform.position = selectLevelObjectImage[selectedNumber].transform.position;
            }
        }

        /// <summary>
        /// Cycles the highlight frames every 0.1 s and stops as soon as the box is hidden.
        /// </summary>
        IEnumerator SelectedBoxAnimation()
        {
            while (selectedBox.gameObject.activeSelf)
            {
                for (int i = 0; i < selectedBoxSprite.Count; i++)
                {
                    selectedBox.sprite = selectedBoxSprite[i];
                    if (!selectedBox.gameObject.activeSelf)
                        yield break;

                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        /// <summary>
        /// Pages back fifteen levels; swipes pass true to skip the click sound.
        /// </summary>
        public void MoveSelectLevelLeft(bool swipe)
        {
            // Stops on the first page: pointer 4 minus 15 is below zero.
            if (selectLevelPointer - 15 < 0)
                return;

            if (!swipe)
                ClickSound();

            // Example: pointer 19 becomes 4, so the page shows levels 1 to 15.
            selectLevelPointer = selectLevelPointer - 15;

            // Hides the highlight because the slot it marks now shows another level.
            selectedBox.gameObject.SetActive(false);
            StartCoroutine(SelectLevelMoveButtonClickAnimation(toLeftSelectLevelButtonImage));

            ShowSelectLevel();
        }

        /// <summary>
        /// Pages forward fifteen levels unless the shown page already has a locked slot.
        /// </summary>
        public void MoveSelectLevelRight(bool swipe)
        {
            if (isLastPageOfSelectLevel)
                return;

            if (!swipe)
                ClickSound();

            // Example: pointer 19 becomes 34, so the page shows levels 31 to 45.
            selectLevelPointer = selectLevelPointer + 15;

            selectedBox.gameObject.SetActive(false);
            StartCoroutine(SelectLevelMoveButtonClickAnimation(toRightSelectLevelButtonImage));

            ShowSelectLevel();
        }

        /// <summary>
        /// Presses the arrow down 24 units almost at once, then eases it back up.
        /// </summary>
        IEnumerator SelectLevelMoveButtonClickAnimation(GameObject button)
        {
            button.transform.DOBlendableMoveBy(new Vector3(0f, -24f, 0f), 0.01f);

            yield return new WaitForSeconds(0.05f);

            // Both arrows return to the left arrow's stored y.
            button.transform.DOLocalMoveY(leftSelectLevelPos.y, 0.1f).SetEase(Ease.OutCubic);

            yield break;
        }

        /// <summary>
        /// Leaves the main scene for the play scene at the current GameManager.gameLevel.
        /// </summary>
        public void GoPlayScene()
        {
            ClickSound();
            StartCoroutine(OutMain());
        }

        /// <summary>
        /// Turns off main music, fades out, then clears the scene and loads scene 1 in level mode.
        /// </summary>
        IEnumerator OutMain()
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.MAIN_MUSIC_OFF, this);

            FadeOut();

            yield return new WaitForSeconds(0.2f);

            // OUT_MAIN also reaches this controller, which hides the main menu and level select.
            GameManager.Instance.PostNotification(EVENT_TYPE.OUT_MAIN, this);
            GameManager.Instance.PostNotification(EVENT_TYPE.CLEAR_SCENE, this);
            // Selecting a level always plays in level mode; GoInfinite sets the flag to true
            // instead.
            GameManager.Instance.isInfinite = false;

            GameManager.Instance.prevSceneNum = SceneManager.GetActiveScene().buildIndex;
            StartCoroutine(BackBlocker());
            SceneManager.LoadScene(1);
        }

        /// <summary>
        /// Takes play to the result scene; started only from the GAME_OVER handler, after
        /// GameManager.result is set.
        /// </summary>
        private IEnumerator OutPlay()
        {
            FadeOut();

            yield return new WaitForSeconds(0.2f);

            GameManager.Instance.PostNotification(EVENT_TYPE.CLEAR_SCENE, this);
            GameManager.Instance.prevSceneNum = SceneManager.GetActiveScene().buildIndex;
            StartCoroutine(BackBlocker());
            SceneManager.LoadScene(2);
        }

        /// <summary>
        /// Returns from the result screen to the main scene.
        /// </summary>
        public void OutResultScene()
        {
            ClickSound();
            StartCoroutine(OutResultToMain());
        }

        private IEnumerator OutResultToMain()
        {
            // Counts returns to the main scene in GameManager.countForAdInMain, as
            // OutWorldMapToMain does.
            GameManager.Instance.countForAdInMain++;
            GameManager.Instance.PostNotification(EVENT_TYPE.QUIT_GAME, this);

            FadeOut();
            yield return new WaitForSeconds(0.2f);

            GameManager.Instance.PostNotification(EVENT_TYPE.CLEAR_SCENE, this);

            GameManager.Instance.isInfinite = false;
            GameManager.Instance.isPlayingBgmNow = false;
            // Hidden here because OnLevelFinishedLoading does the same only after the load.
            backButton.SetActive(false);

            GameManager.Instance.prevSceneNum = SceneManager.GetActiveScene().buildIndex;
            StartCoroutine(BackBlocker());
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Reloads the play scene without resetting isInfinite or gameLevel, so the same mode and
        /// level run again.
        /// </summary>
        public void Replay()
        {
            ClickSound();
            StartCoroutine(GoReplay());
        }

        private IEnumerator GoReplay()
        {
            FadeOut();

            yield return new WaitForSeconds(0.2f);

            GameManager.Instance.PostNotification(EVENT_TYPE.CLEAR_SCENE, this);
            GameManager.Instance.prevSceneNum = SceneManager.GetActiveScene().buildIndex;
            StartCoroutine(BackBlocker());
            SceneManager.LoadScene(1);
        }

        /// <summary>
        /// Below user level 6 infinite mode shows the locked notice instead of starting.
        /// </summary>
        public void PlayInfiniteMode()
        {
            ClickSound();
            // The same level-6 threshold drives the infinite-mode exclamation on GO_MAIN.
            if (GameManager.Instance.userLevel < 6)
            {
                DeactivateObjects(mainSceneObjects);
                noticeWindow.SetActive(true);
                infiniteModeLockedWindow.SetActive(true);
                nowStatus = (int)UI_STATUS.NOTICE_INFINITE_MODE_DISABLED;
            }
            else
            {
                StartCoroutine(GoInfinite());
            }
        }

        /// <summary>
        /// Marks infinite mode as seen, which clears the exclamation on later GO_MAIN events, then
        /// loads the play scene in infinite mode.
        /// </summary>
        IEnumerator GoInfinite()
        {
            // Saved only on the first entry to avoid repeat writes.
            if (!GameManager.Instance.isInfiniteModeAvailable)
            {
                GameManager.Instance.isInfiniteModeAvailable = true;
                ES2.Save(GameManager.Instance.isInfiniteModeAvailable, "isInfiniteModeAvailable");
            }

            GameManager.Instance.PostNotification(EVENT_TYPE.MAIN_MUSIC_OFF, this);

            FadeOut();

            yield return new WaitForSeconds(0.2f);

            GameManager.Instance.PostNotification(EVENT_TYPE.OUT_MAIN, this);
            GameManager.Instance.PostNotification(EVENT_TYPE.CLEAR_SCENE, this);

            GameManager.Instance.isInfinite = true;
            GameManager.Instance.prevSceneNum = SceneManager.GetActiveScene().buildIndex;
            StartCoroutine(BackBlocker());
            SceneManager.LoadScene(1);
        }

        /// <summary>
        /// Closes the locked notice and restores the main menu.
        /// </summary>
        public void EndInfiniteModeLocked()
        {
            ClickSound();
            infiniteModeLockedWindow.SetActive(false);
            noticeWindow.SetActive(false);

            ActivateObjects(mainSceneObjects);
            nowStatus = (int)UI_STATUS.MAIN;
        }

        public void GoWorldMap()
        {
            ClickSound();
            StartCoroutine(GoingWorldMap());
        }

        /// <summary>
        /// Loads the map scene; no BackBlocker here, and FadeIn on the new scene keeps the back key
        /// blocked while it fades.
        /// </summary>
        private IEnumerator GoingWorldMap()
        {
            FadeOut();

            yield return new WaitForSeconds(0.2f);

            GameManager.Instance.PostNotification(EVENT_TYPE.OUT_MAIN, this);
            GameManager.Instance.PostNotification(EVENT_TYPE.CLEAR_SCENE, this);
            GameManager.Instance.prevSceneNum = SceneManager.GetActiveScene().buildIndex;

            SceneManager.LoadScene(3);
        }

        public void OutWorldMap()
        {
            ClickSound();
            StartCoroutine(OutWorldMapToMain());
        }

        /// <summary>
        /// Returns to the scene the map was opened from: the result scene when prevSceneNum is 2,
        /// otherwise the main scene.
        /// </summary>
        private IEnumerator OutWorldMapToMain()
        {
            FadeOut();

            yield return new WaitForSeconds(0.2f);

            GameManager.Instance.PostNotification(EVENT_TYPE.CLEAR_SCENE, this);
            backButton.SetActive(false);

            if (GameManager.Instance.prevSceneNum == 2) //result
            {
                // prevSceneNum becomes 3, the map, after the check above has used the old value.
                GameManager.Instance.prevSceneNum = SceneManager.GetActiveScene().buildIndex;
                StartCoroutine(BackBlocker());
                SceneManager.LoadScene(2);
            }
            else
            {
                GameManager.Instance.countForAdInMain++;
                GameManager.Instance.prevSceneNum = SceneManager.GetActiveScene().buildIndex;
                StartCoroutine(BackBlocker());
                SceneManager.LoadScene(0);
            }
        }

        /// <summary>
        /// Chooses the sprite from the flag as it is before BABY_VISUAL_SWITCH is posted, the
        /// reverse of the pairing GO_WORLD_MAP uses for the same flag.
        /// </summary>
        public void ShowBaby()
        {
            ClickSound();
            if (GameManager.Instance.isBabyVisible)
                showBabyButton.sprite = showBabyX;
            else
                showBabyButton.sprite = showBaby;
            GameManager.Instance.PostNotification(EVENT_TYPE.BABY_VISUAL_SWITCH, this);
        }

        /// <summary>
        /// Hides the map buttons and locks map scrolling while the landmark list is open.
        /// </summary>
        public void ShowLandmarkScrollView()
        {
            ClickSound();
            for (int i = 0; i < worldMapButtons.Count; i++)
                worldMapButtons[i].SetActive(false);
            landmarkScrollView.SetActive(true);
            worldMapScrollView.gameObject.GetComponent<PinchableScrollRect>().enabled = false;
            nowStatus = (int)UI_STATUS.LANDMARK;
        }

        /// <summary>
        /// Started on SUCCESS; the skip button appears five seconds later.
        /// </summary>
        private IEnumerator ShowSkipButton()
        {
            yield return new WaitForSeconds(5f);
            skipButton.SetActive(true);
        }

        /// <summary>
        /// Asks listeners to skip the kissing sequence and hides the button so it cannot be pressed
        /// twice.
        /// </summary>
        public void SkipKissing()
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.SKIP_KISSING, this);
            skipButton.SetActive(false);
        }

        /// <summary>
        /// Shows how much was gained, then blinks the result while nowStatus stays SHOW_GET_BABY.
        /// </summary>
        private IEnumerator ShowGetBaby()
        {
            skipButton.SetActive(false);

            // Tile mode shows the tile count; otherwise the population uses "N0", for example
            // 12345 as "12,345" with a comma group separator.
            if (GameManager.Instance.abbreviatedByTiles)
                getBabyNumberText.text = "   #   " + GameManager.Instance.toBeAddedTiles.ToString() + "   Tiles";
            else
                getBabyNumberText.text = "#   " + GameManager.Instance.toAddedPopulation.ToString("N0");

            yield return new WaitForSeconds(0.8f);

            // Blinks on for 0.8 s and off for 0.3 s, showing endGetBaby after the first blink.
            while (nowStatus == (int)UI_STATUS.SHOW_GET_BABY)
            {
                getBaby.SetActive(true);
                yield return new WaitForSeconds(0.8f);
                getBaby.SetActive(false);
                yield return new WaitForSeconds(0.3f);
                if (!endGetBaby.gameObject.activeSelf && nowStatus == (int)UI_STATUS.SHOW_GET_BABY)
                    endGetBaby.SetActive(true);
                // Leaves the loop with the blink image hidden as soon as the status changes.
                if (nowStatus != (int)UI_STATUS.SHOW_GET_BABY)
                {
                    getBaby.SetActive(false);
                    yield break;
                }
            }
        }

        /// <summary>
        /// Moves on from the reward screen: pending new landmarks are shown first, otherwise the
        /// level ends as a success.
        /// </summary>
        public void EndGetBaby()
        {
            if (GameManager.Instance.newLandmarkList != null && GameManager.Instance.newLandmarkList.Count > 0)
            {
                nowStatus = (int)UI_STATUS.NOTICE_NEW_LANDMARK;
                getBaby.SetActive(false);
                ShowNewLandmark();
                // Saved so the main and result screens show the landmark exclamation on their next
                // load.
                GameManager.Instance.haveNewLandmark = true;
                ES2.Save(GameManager.Instance.haveNewLandmark, "haveNewLandmark");
            }
            else
            {
                nowStatus = (int)UI_STATUS.GAME_OVER;
                // This controller also handles GAME_OVER, so this leads to OutPlay and the result
                // scene.
                GameManager.Instance.PostNotification(EVENT_TYPE.GAME_OVER, this, GameManager.RESULT_STATE.SUCCESS);
                endGetBaby.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the first pending landmark and removes it, so newLandmarkList works as a queue;
        /// callers check that it is not empty.
        /// </summary>
        public void ShowNewLandmark()
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.GET_NEW_LANDMARK, this);
            noticeWindow.SetActive(true);
            newLandmarkWindow.SetActive(true);
            StartCoroutine(TextColorChangeAnim(newLandmarkLabelText));
            for (int i = 0; i < landmarkUIGameObject.Count; i++)
                landmarkUIGameObject[i].SetActive(false);
            // The list value is an index into both landmarkUIGameObject and landmarkName.
            landmarkUIGameObject[GameManager.Instance.newLandmarkList[0]].SetActive(true);
            landmarkNameText.text = GameManager.Instance.landmarkName[GameManager.Instance.newLandmarkList[0]];
            GameManager.Instance.newLandmarkList.RemoveAt(0);
        }

        /// <summary>
        /// Each close shows the next queued landmark; once the queue is empty, it returns to the
        /// reward screen and restarts its blink.
        /// </summary>
        public void CloseNewLandmark()
        {
            ClickSound();

            if (GameManager.Instance.newLandmarkList != null && GameManager.Instance.newLandmarkList.Count > 0)
                ShowNewLandmark();
            else if (GameManager.Instance.newLandmarkList == null || GameManager.Instance.newLandmarkList.Count == 0)
            {
                for (int i = 0; i < landmarkUIGameObject.Count; i++)
                    landmarkUIGameObject[i].SetActive(false);
                newLandmarkWindow.SetActive(false);
                noticeWindow.SetActive(false);

                // Set before ShowGetBaby starts, since its loop runs only while the status is
                // SHOW_GET_BABY.
                nowStatus = (int)UI_STATUS.SHOW_GET_BABY;
                StartCoroutine(ShowGetBaby());
                endGetBaby.SetActive(true);
                getBaby.SetActive(true);
                GameManager.Instance.PostNotification(EVENT_TYPE.END_NEW_LANDMARK, this);
            }
        }

        /// <summary>
        /// Turns a swipe into a page change, acting once per swipe when the gesture enters Began
        /// and only while level select is open.
        /// </summary>
        void Swipe_Updated(GestureRecognizer gesture, System.Collections.Generic.ICollection<GestureTouch> touches)
        {
            SwipeGestureRecognizer sendingGesture = gesture as SwipeGestureRecognizer;

            if (sendingGesture.State == GestureRecognizerState.Began)
            {
                switch (nowStatus)
                {
                    case (int)UI_STATUS.SELECT_LEVEL: //select level
                        // Y is negated before Atan2. Example: DistanceX 10 and DistanceY 5 give
                        // about -26.6 degrees, and DistanceX -10 with DistanceY 2 give about
                        // -168.7 degrees.
                        float angle = Mathf.Atan2(-sendingGesture.DistanceY, sendingGesture.DistanceX) * Mathf.Rad2Deg;

                        // Angles within 60 degrees of the positive x axis page left and those
                        // beyond 115 degrees either way page right; the band in between does
                        // nothing.
                        if ((angle > -60.0f && angle <= 0f) || (angle < 60.0f && angle >= 0f)) 
                            //RIGHT
                        {
                            MoveSelectLevelLeft(true);
                        }
                        else if ((angle < -115.0f && angle >= -180.0f) || angle > 115.0f) 
                            //LEFT
                        {
                            MoveSelectLevelRight(true);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Cycles the text through four colors every 0.1 s until the active scene changes, then
        /// sets it back to white.
        /// </summary>
        IEnumerator TextColorChangeAnim(Text text)
        {
            // The scene index at the start is the stop signal, since this persistent object
            // outlives scene loads.
            int nowSceneNum = SceneManager.GetActiveScene().buildIndex;
            // One WaitForSeconds object is reused for every step.
            WaitForSeconds animationTerm = new WaitForSeconds(0.1f);
            Color[] textColor = new Color[4];
            textColor[0] = new Color(1f, 1f, 0.6f); //yellow
            textColor[1] = new Color(1f, 0.4f, 0.4f); //red
            textColor[2] = new Color(0.2f, 0.6f, 1f); //blue
            textColor[3] = new Color(0.4f, 1f, 0.8f); //green

            while (nowSceneNum == SceneManager.GetActiveScene().buildIndex)
            {
                for (int i = 0; i < textColor.Length; i++)
                {
                    text.GetComponent<Text>().color = textColor[i];
                    if (nowSceneNum != SceneManager.GetActiveScene().buildIndex)
                    {
                        text.GetComponent<Text>().color = Color.white;
                        yield break;
                    }
                    yield return animationTerm;
                    if (nowSceneNum != SceneManager.GetActiveScene().buildIndex)
                    {
                        text.GetComponent<Text>().color = Color.white;
                        yield break;
                    }
                }
            }
            text.GetComponent<Text>().color = Color.white;
        }

        /// <summary>
        /// Blinks the new-record label, 0.6 s on and 0.4 s off, while the play scene in infinite
        /// mode is active.
        /// </summary>
        private IEnumerator ShowNewLabel()
        {
            while (SceneManager.GetActiveScene().buildIndex == 1 && GameManager.Instance.isInfinite) //play
            {
                if (SceneManager.GetActiveScene().buildIndex == 1)
                    newLabel.SetActive(true);
                else
                    yield break;
                yield return new WaitForSeconds(0.6f);
                if (SceneManager.GetActiveScene().buildIndex == 1)
                    newLabel.SetActive(false);
                else
                    yield break;
                yield return new WaitForSeconds(0.4f);
            }
        }

        /// <summary>
        /// Opens the tutorial; the click plays only in the main scene, since in play the
        /// SHOW_TUTORIAL_IN_PLAY event opens it.
        /// </summary>
        public void GoTutorial()
        {
            if (SceneManager.GetActiveScene().buildIndex == 0)
                ClickSound();

            backButton.SetActive(true);
            uiBackground.SetActive(false);
            nowStatus = (int)UI_STATUS.TUTORIAL;
            tutorial.SetActive(true);

            for (int i = 0; i < tutorialPage.Count; i++)
                tutorialPage[i].SetActive(false);

            switch (SceneManager.GetActiveScene().buildIndex)
            {
                case 0: //main
                    // In the main scene the tutorial is reached from settings, so both the menu
                    // and settings are hidden.
                    DeactivateObjects(mainSceneObjects);
                    DeactivateObjects(settingsObjects);
                    tutorialPage[0].SetActive(true);
                    tutorialPageMark.SetActive(true);
                    tutorialPageMark.GetComponent<Image>().sprite = tutorialPageMarkSprite[0];
                    break;
                case 1: //play
                    // Level 1 shows the two-page set with half marks; level 6 shows page 2 alone
                    // with no marks; other levels show no page.
                    if (GameManager.Instance.gameLevel == 1)
                    {
                        tutorialPage[0].SetActive(true);
                        tutorialPageMark.SetActive(true);
                        tutorialPageMark.GetComponent<Image>().sprite = tutorialPageMarkSpriteHalf[0];
                    }
                    else if (GameManager.Instance.gameLevel == 6)
                    {
                        tutorialPage[2].SetActive(true);
                        tutorialPageMark.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Advances to the next tutorial page; the main scene wraps from the last page to the
        /// first, and play level 1 toggles between pages 0 and 1.
        /// </summary>
        public void TutorialNext()
        {
            switch (SceneManager.GetActiveScene().buildIndex)
            {
                case 0: //main
                    for (int i = 0; i < tutorialPage.Count; i++)
                    {
                        if (tutorialPage[i].activeSelf)
                        {
                            // Example with three pages: page 2 goes to page 0 and mark sprite 0;
                            // page 1 goes to page 2 and mark sprite 2.
                            if (i == tutorialPage.Count - 1)
                            {
                                tutorialPage[i].SetActive(false);
                                tutorialPage[0].SetActive(true);
                                tutorialPageMark.GetComponent<Image>().sprite = tutorialPageMarkSprite[0];
                            }
                            else
                            {
                                tutorialPage[i].SetActive(false);
                                tutorialPage[i + 1].SetActive(true);
                                tutorialPageMark.GetComponent<Image>().sprite = tutorialPageMarkSprite[i + 1];
                            }
                            return;
                        }
                    }
                    break;
                case 1: //play
                    // Only level 1 has pages to step through in play; on level 6 this does
                    // nothing.
                    if (GameManager.Instance.gameLevel == 1)
                    {
                        // The half-mark sprite count bounds the scan of tutorialPage.
                        for (int i = 0; i < tutorialPageMarkSpriteHalf.Count; i++)
                        {
                            if (tutorialPage[i].activeSelf)
                            {
                                if (i == 0)
                                {
                                    tutorialPage[i].SetActive(false);
                                    tutorialPage[1].SetActive(true);
                                    tutorialPageMark.GetComponent<Image>().sprite = tutorialPageMarkSpriteHalf[1];
                                    return;
                                }
                                else if (i == 1)
                                {
                                    tutorialPage[i].SetActive(false);
                                    tutorialPage[0].SetActive(true);
                                    tutorialPageMark.GetComponent<Image>().sprite = tutorialPageMarkSpriteHalf[0];
                                    return;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        public void RatingButton()
        {
            ClickSound();
            // Opens the app's store listing through a market URI.
            Application.OpenURL("market://details?id=com.Alvetro.Froggylove");
        }

        public void ShowLeaderBoard()
        {
            ClickSound();
            GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_LEADERBOARD, this);
        }

        /// <summary>
        /// Shows the quit confirmation from the main menu; the back key then closes it through
        /// NoByeBye(false).
        /// </summary>
        private void ShowByeBye()
        {
            byeBye.SetActive(true);
            nowStatus = (int)UI_STATUS.BYE_BYE;
        }
        public void ByeBye()
        {
            Application.Quit();
        }
        /// <summary>
        /// The back key passes false, so only the on-screen button plays a click.
        /// </summary>
        public void NoByeBye(bool isButton)
        {
            if (isButton)
                ClickSound();
            byeBye.SetActive(false);
            nowStatus = (int)UI_STATUS.MAIN;
        }

        /// <summary>
        /// Opens the more-babies offer and starts its countdown; taps are ignored until the
        /// countdown coroutine opens them.
        /// </summary>
        private void ShowChanceToGetMoreBaby()
        {
            isInteractableAdButton = false;
            nowStatus = (int)UI_STATUS.CHANCE_TO_GET_MORE_BABY;
            chanceBackArea.SetActive(true);
            chanceToGetMoreBabyWindow.SetActive(true);
            // Pops the window in over 0.3 s; the countdown waits 0.31 s, just past it, before
            // accepting taps.
            chanceToGetMoreBabyWindow.transform.DOPunchScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f, 3, 1).SetEase(Ease.OutQuad);
            ChanceToGetMoreBaby = ChanceToGetMoreCoroutine();
            StartCoroutine(ChanceToGetMoreBaby);
        }

        /// <summary>
        /// Counts down 4, 3, 2, 1, 0 a second apart, about four seconds in all, and declines the
        /// offer at 0.
        /// </summary>
        private IEnumerator ChanceToGetMoreCoroutine()
        {
            int countDownNum = 4;
            yield return new WaitForSeconds(0.31f);
            isInteractableAdButton = true;
            StartCoroutine(TextColorChangeAnim(chanceToGetBabyLabel));

            for (int i = countDownNum; i >= 0; i--)
            {
                chanceToGetBabyCountDown.text = i.ToString();
                if (i == 0)
                {
                    EndChanceToGetMoreBaby();
                    yield break;
                }
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Declines the offer early by stopping the countdown and ending as if it had reached 0.
        /// </summary>
        public void CloseChanceToGetMoreBaby()
        {
            if (!isInteractableAdButton)
                return;

            ClickSound();
            
            StopCoroutine(ChanceToGetMoreBaby);
            EndChanceToGetMoreBaby();
        }

        /// <summary>
        /// Closes the offer and posts SHOW_GET_BABY, which this controller handles by starting the
        /// reward screen.
        /// </summary>
        private void EndChanceToGetMoreBaby()
        {
            isInteractableAdButton = false;
            chanceBackArea.SetActive(false);
            chanceToGetMoreBabyWindow.SetActive(false);
            GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_GET_BABY, this);
        }

        /// <summary>
        /// Accepts the offer: taps are closed first so a second tap cannot request a second ad,
        /// then the countdown stops and SHOW_REWARD_AD is posted.
        /// </summary>
        public void GoAdToGetMoreBaby()
        {
            if (!isInteractableAdButton)
                return;
            isInteractableAdButton = false;

            ClickSound();
            StopCoroutine(ChanceToGetMoreBaby);
            GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_REWARD_AD, this);
        }

        /// <summary>
        /// After a watched ad, INCREASE_BABY_BY_CHANCE is posted before the reward screen starts,
        /// and the count text then flashes.
        /// </summary>
        private void GetMoreBabyFinished()
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.INCREASE_BABY_BY_CHANCE, this);
            EndChanceToGetMoreBaby();
            StartCoroutine(TextColorChangeAnim(getBabyNumberText));
        }

        private void GetMoreBabySkipped()
        {
            EndChanceToGetMoreBaby();
        }

        /// <summary>
        /// Leaves nowStatus as CHANCE_TO_GET_MORE_BABY so CloseRewardFailedWindow knows to continue
        /// to the reward screen.
        /// </summary>
        private void GetMoreBabyFailed()
        {
            isInteractableAdButton = false;
            chanceBackArea.SetActive(false);
            chanceToGetMoreBabyWindow.SetActive(false);
            rewardAdFailedWindow.SetActive(true);
        }

        /// <summary>
        /// Opens the continue offer over hidden play controls and starts its countdown.
        /// </summary>
        private void ShowChanceToContinue()
        {
            DeactivateObjects(playSceneObjects);
            isInteractableAdButton = false;
            nowStatus = (int)UI_STATUS.CHANCE_TO_CONTINUE;
            chanceBackArea.SetActive(true);
            chanceToContinueWindow.SetActive(true);
            chanceToContinueWindow.transform.DOPunchScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f, 3, 1).SetEase(Ease.OutQuad);
            ChanceToContinue = ChanceToContinueCoroutine();
            StartCoroutine(ChanceToContinue);
        }

        /// <summary>
        /// Counts down 3, 2, 1, 0 a second apart and declines the offer at 0.
        /// </summary>
        private IEnumerator ChanceToContinueCoroutine()
        {
            int countDownNum = 3;
            yield return new WaitForSeconds(0.31f);
            isInteractableAdButton = true;
            StartCoroutine(TextColorChangeAnim(chanceToContinueLabel));

            for (int i = countDownNum; i >= 0; i--)
            {
                chanceToContinueCountDown.text = i.ToString();
                if (i == 0)
                {
                    EndChanceToContinue();
                    yield break;
                }
                yield return new WaitForSeconds(1f);
            }
        }

        public void CloseChanceToContinue()
        {
            if (!isInteractableAdButton)
                return;

            ClickSound();

            StopCoroutine(ChanceToContinue);
            EndChanceToContinue();
        }

        /// <summary>
        /// Declining to continue ends the level as a FALL result.
        /// </summary>
        private void EndChanceToContinue()
        {
            isInteractableAdButton = false;
            chanceBackArea.SetActive(false);
            chanceToContinueWindow.SetActive(false);
            GameManager.Instance.PostNotification(EVENT_TYPE.GAME_OVER, this, GameManager.RESULT_STATE.FALL);
        }

        /// <summary>
        /// Accepts the continue offer: closes taps, stops the countdown and asks for a reward ad.
        /// </summary>
        public void GoAdToContinue()
        {
            if (!isInteractableAdButton)
                return;
            isInteractableAdButton = false;

            ClickSound();
            StopCoroutine(ChanceToContinue);
            GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_REWARD_AD, this);
        }

        /// <summary>
        /// After a watched ad, CONTINUE is posted; play resumes when CONTINUE_COUNTDOWN starts
        /// ContinueCountDown.
        /// </summary>
        private void ContinueFinished()
        {
            isInteractableAdButton = false;
            chanceBackArea.SetActive(false);
            chanceToContinueWindow.SetActive(false);
            GameManager.Instance.PostNotification(EVENT_TYPE.CONTINUE, this);
        }

        private void ContinueSkipped()
        {
            EndChanceToContinue();
        }

        /// <summary>
        /// Keeps nowStatus as CHANCE_TO_CONTINUE so closing the failure window ends the level.
        /// </summary>
        private void ContinueFailed()
        {
            isInteractableAdButton = false;
            chanceBackArea.SetActive(false);
            chanceToContinueWindow.SetActive(false);
            rewardAdFailedWindow.SetActive(true);
        }

        /// <summary>
        /// Shows 3, 2, 1 a second apart, then restores the play controls and status and posts
        /// START_CONTINUE_PLAY.
        /// </summary>
        private IEnumerator ContinueCountDown()
        {
            chanceBackArea.SetActive(true);
            continueCountDownText.gameObject.SetActive(true);
            for (int i = 3; i > 0; i--)
            {
                continueCountDownText.text = i.ToString();
                yield return new WaitForSeconds(1);
                if (i <= 1)
                    break;
            }
            chanceBackArea.SetActive(false);
            continueCountDownText.gameObject.SetActive(false);
            ActivateObjects(playSceneObjects);
            if (!GameManager.Instance.isInfinite)
                scoreUI.gameObject.SetActive(false);

            nowStatus = (int)UI_STATUS.PLAY;
            GameManager.Instance.PostNotification(EVENT_TYPE.START_CONTINUE_PLAY, this);
        }

        /// <summary>
        /// Finishes whichever offer failed: the reward screen for the baby offer, or a FALL game
        /// over for the continue offer.
        /// </summary>
        public void CloseRewardFailedWindow()
        {
            switch (nowStatus)
            {
                case (int)UI_STATUS.CHANCE_TO_GET_MORE_BABY:
                    ClickSound();
                    rewardAdFailedWindow.SetActive(false);
                    GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_GET_BABY, this);
                    break;
                case (int)UI_STATUS.CHANCE_TO_CONTINUE:
                    ClickSound();
                    rewardAdFailedWindow.SetActive(false);
                    GameManager.Instance.PostNotification(EVENT_TYPE.GAME_OVER, this, GameManager.RESULT_STATE.FALL);
                    break;
            }
        }

        /// <summary>
        /// Opens the no-ads window from settings or the result screen; once bought it does nothing.
        /// </summary>
        public void ShowNoAdsWindow()
        {
            if (GameManager.Instance.isNoAdsActive)
                return;

            switch (SceneManager.GetActiveScene().buildIndex)
            {
                case 0: //main
                    ClickSound();
                    DeactivateObjects(settingsObjects);
                    uiBackground.SetActive(false);
                    backButton.SetActive(false);

                    noAdsWindow.SetActive(true);
                    nowStatus = (int)UI_STATUS.NO_ADS_WINDOW;
                    break;
                case 2: //result
                    ClickSound();
                    backButton.SetActive(false);

                    noAdsWindow.SetActive(true);
                    nowStatus = (int)UI_STATUS.NO_ADS_WINDOW;

                    // The edge button is hidden while the window covers the result screen.
                    noAdsEdgeButton.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Closes the no-ads window only when it is the current screen, returning to settings in
        /// main and to the result status in the result scene.
        /// </summary>
        public void CloseNoAdsWindow()
        {
            switch (SceneManager.GetActiveScene().buildIndex)
            {
                case 0: //main
                    if (nowStatus == (int)UI_STATUS.NO_ADS_WINDOW)
                    {
                        noAdsWindow.SetActive(false);
                        // GoSettings plays the click and refreshes the no-ads sprite, so a
                        // purchase shows at once.
                        GoSettings();
                    }
                    break;
                case 2: //result
                    if (nowStatus == (int)UI_STATUS.NO_ADS_WINDOW)
                    {
                        ClickSound();
                        backButton.SetActive(true);
                        noAdsWindow.SetActive(false);
                        nowStatus = (int)UI_STATUS.GAME_OVER;

                        // After a purchase the edge button stays hidden.
                        if (!GameManager.Instance.isNoAdsActive)
                            noAdsEdgeButton.SetActive(true);
                        else
                            noAdsEdgeButton.SetActive(false);
                    }
                    break;
            }
        }

        public void ShowAchievement()
        {
            gpgsMgrScript.ShowAchievementUI();
        }

        /// <summary>
        /// Toggles the Google Play Games sign-in; the sprite updates later on GPGS_SIGNIN_COMPLETE.
        /// </summary>
        public void SignInOut()
        {
            ClickSound();
            bool isSignedIn = gpgsMgrScript.isSignIn();
            if (isSignedIn)
                gpgsMgrScript.LogoutGPGS();
            else
                gpgsMgrScript.LoginGPGS();
        }

        /// <summary>
        /// Receives the GameManager events registered in Start and maps each one to UI changes;
        /// event types not listed are ignored.
        /// </summary>
        public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
        {
            switch (Event_Type)
            {
                case EVENT_TYPE.GO_MAIN:
                    // Menu objects are shown only when the main scene is active; the labels below
                    // update in any scene.
                    if (SceneManager.GetActiveScene().buildIndex == 0)
                    {
                        ActivateObjects(mainSceneObjects);
                        selectLevelObjects.SetActive(false);
                    }
                    // Reads the saved hi-score and level through ES2 rather than GameManager
                    // fields.
                    hiScoreTextInMain.text = ES2.Load<int>("hiScore").ToString();
                    levelTextInMain.text = ES2.Load<int>("userLevel").ToString();
                    GameManager.Instance.haveNewLandmark = ES2.Load<bool>("haveNewLandmark");
                    if (GameManager.Instance.haveNewLandmark)
                        exclamationLandmarkInMain.SetActive(true);
                    else
                        exclamationLandmarkInMain.SetActive(false);
                    // The exclamation marks infinite mode as newly unlocked: level 6 or more and
                    // not yet entered.
                    if (!GameManager.Instance.isInfiniteModeAvailable && GameManager.Instance.userLevel >= 6)
                        exclamationInfiniteMode.SetActive(true);
                    else
                        exclamationInfiniteMode.SetActive(false);

                    byeBye.SetActive(false);
                    nowStatus = (int)UI_STATUS.MAIN;
                    break;

                // Hides the main menu and level select as the main scene is left.
                case EVENT_TYPE.OUT_MAIN:
                    DeactivateObjects(mainSceneObjects);
                    selectLevelObjects.SetActive(false);
                    break;

                // Resets every play-scene popup and label, so nothing from an earlier run shows.
                case EVENT_TYPE.GO_PLAY:
                    ActivateObjects(playSceneObjects);
                    DeactivateObjects(pauseObjects);

                    getBaby.SetActive(false);
                    skipButton.SetActive(false);
                    endGetBaby.SetActive(false);
                    newLabel.SetActive(false);
                    isNewScoreLabelOn = false;

                    chanceBackArea.SetActive(false);
                    chanceToGetMoreBabyWindow.SetActive(false);
                    rewardAdFailedWindow.SetActive(false);
                    chanceToContinueWindow.SetActive(false);
                    continueCountDownText.gameObject.SetActive(false);

                    nowStatus = (int)UI_STATUS.PLAY;
                    break;

                // This and the other events that end play below hide the in-play controls.
                case EVENT_TYPE.BILLY_IS_COMING:
                    DeactivateObjects(playSceneObjects);
                    break;

                // The score panel is hidden here; INFINITE_MODE shows it again.
                case EVENT_TYPE.READY_TO_START:
                    ActivateObjects(playSceneObjects);
                    scoreUI.gameObject.SetActive(false);
                    break;
                //play
                case EVENT_TYPE.INFINITE_MODE:
                    // Infinite mode shows the score and the stored hi-score under a "HI-SCORE"
                    // label.
                    endGetBaby.SetActive(false);
                    scoreUI.gameObject.SetActive(true);
                    scoreText.text = GameManager.Instance.score.ToString();
                    hiScoreLabel.text = "HI-SCORE";
                    hiScoreText.text = GameManager.Instance.HiScore.ToString();
                    break;

                //play
                case EVENT_TYPE.NORMAL_PLAY_MODE:
                    // Level mode reuses the same text for the level number under a "LEVEL" label.
                    endGetBaby.SetActive(false);
                    scoreUI.gameObject.SetActive(false);
                    hiScoreLabel.text = "LEVEL";
                    hiScoreText.text = GameManager.Instance.gameLevel.ToString();
                    break;

                // In infinite mode, reaching or passing the hi-score mirrors the score into it and
                // starts the new-record blink once.
                case EVENT_TYPE.GET_SCORE:
                    scoreText.text = GameManager.Instance.score.ToString();
                    if (GameManager.Instance.score >= GameManager.Instance.HiScore && GameManager.Instance.isInfinite)
                    {
                        hiScoreText.text = GameManager.Instance.score.ToString();
                        if (!isNewScoreLabelOn)
                        {
                            StartCoroutine(ShowNewLabel());
                            isNewScoreLabelOn = true;
                        }
                    }
                    break;

                case EVENT_TYPE.DIE:
                    DeactivateObjects(playSceneObjects);
                    break;

                case EVENT_TYPE.SUCCESS:
                    DeactivateObjects(playSceneObjects);
                    StartCoroutine(ShowSkipButton());
                    break;

                // Also posted by this controller when a chance window ends, so the reward screen
                // starts here.
                case EVENT_TYPE.SHOW_GET_BABY:
                    nowStatus = (int)UI_STATUS.SHOW_GET_BABY;
                    StartCoroutine(ShowGetBaby());
                    break;

                case EVENT_TYPE.BILLY_TO_AMY:
                    DeactivateObjects(playSceneObjects);
                    break;

                case EVENT_TYPE.BILLY_TO_ALEX:
                    DeactivateObjects(playSceneObjects);
                    break;

                // Accepts only the first game over: the quitting flag blocks later ones and quits
                // from pause, and isGameOver blocks repeats within the scene.
                case EVENT_TYPE.GAME_OVER:
                    if (GameManager.Instance.isQuitting)
                        return;
                    GameManager.Instance.isQuitting = true;
                    // countForAd rises once for each game over that gets past the quitting check.
                    GameManager.Instance.countForAd++;
                    if (!isGameOver)
                    {
                        isGameOver = true;
                        // Infinite mode always records INFINITE; otherwise Param must be a
                        // RESULT_STATE, as EndGetBaby and the chance windows pass.
                        if (GameManager.Instance.isInfinite)
                            GameManager.Instance.result = (int)GameManager.RESULT_STATE.INFINITE;
                        else
                            GameManager.Instance.result = (int)Param;

                        StartCoroutine(OutPlay());
                    }
                    break;

                // Sets up the result screen: level status by default, score panels for infinite
                // runs, and the no-ads button unless bought.
                case EVENT_TYPE.GO_RESULT:
                    endGetBaby.SetActive(false);
                    backButton.SetActive(true);

                    scoreUiInResult.SetActive(false);
                    hiScoreUiInResult.SetActive(false);
                    levelStatusUi.SetActive(true);

                    if (!GameManager.Instance.isNoAdsActive)
                        noAdsEdgeButton.SetActive(true);
                    else
                        noAdsEdgeButton.SetActive(false);

                    // On success with gameLevel equal to userLevel the label shows one less:
                    // gameLevel 7 with userLevel 7 shows 6, while gameLevel 4 with userLevel 7
                    // shows 4.
                    if (GameManager.Instance.result == (int)GameManager.RESULT_STATE.SUCCESS)
                    {
                        if (GameManager.Instance.gameLevel == GameManager.Instance.userLevel)
                            levelNumberText.text = (GameManager.Instance.gameLevel - 1).ToString();
                        else
                            levelNumberText.text = GameManager.Instance.gameLevel.ToString();
                    }
                    else
                        levelNumberText.text = GameManager.Instance.gameLevel.ToString();

                    // Infinite results swap the level panel for the score and hi-score panels.
                    if (GameManager.Instance.result == (int)GameManager.RESULT_STATE.INFINITE)
                    {
                        scoreUiInResult.SetActive(true);
                        hiScoreUiInResult.SetActive(true);
                        levelStatusUi.SetActive(false);
                    }

                    replayButton.sprite = replayButtonSprite;

                    // Reloads the saved landmark flag so the result exclamation matches storage.
                    GameManager.Instance.haveNewLandmark = ES2.Load<bool>("haveNewLandmark");
                    if (GameManager.Instance.haveNewLandmark)
                        exclamationLandmarkInResult.SetActive(true);
                    else
                        exclamationLandmarkInResult.SetActive(false);

                    break;

                // Param is a bool: true shows the next-level button and flashes the level number,
                // false keeps the replay sprite.
                case EVENT_TYPE.RESULT_SUCCESS:
                    if ((bool)Param)
                    {
                        replayButton.sprite = nextLevelButtonSprite;
                        StartCoroutine(TextColorChangeAnim(levelNumberText));
                    }
                    else
                        replayButton.sprite = replayButtonSprite;
                    levelStatusText.text = "CLEARED!";
                    break;

                // Falling, dying and the third failure event all show the same retry text.
                case EVENT_TYPE.RESULT_FALL:
                    levelStatusText.text = "TRY   AGAIN..";
                    break;

                case EVENT_TYPE.RESULT_DIE:
                    levelStatusText.text = "TRY   AGAIN..";
                    break;

                case EVENT_TYPE.RESULT_BILLY:
                    levelStatusText.text = "TRY   AGAIN..";
                    break;

                // Both values come from the saved hi-score; a new record flashes only when the
                // score equals it and is not 0, so a 0 with a saved 0 does not flash.
                case EVENT_TYPE.RESULT_INFINITE:
                    hiScoreTextInResult.text = ES2.Load<int>("hiScore").ToString();
                    scoreTextInResult.text = GameManager.Instance.score.ToString();
                    if (GameManager.Instance.score == ES2.Load<int>("hiScore") && GameManager.Instance.score != 0)
                    {
                        StartCoroutine(TextColorChangeAnim(hiScoreTextInResult));
                        StartCoroutine(TextColorChangeAnim(scoreTextInResult));
                    }
                    break;

                // Opens the map with its buttons on, the landmark list off, and the baby toggle
                // sprite synced.
                case EVENT_TYPE.GO_WORLD_MAP:
                    nowStatus = (int)UI_STATUS.WORLD_MAP;
                    backButton.SetActive(true);
                    landmarkScrollView.SetActive(false);

                    ActivateObjects(worldMapButtons);
                    ActivateObjects(worldMapSceneObjectsExceptForButtons);

                    if (GameManager.Instance.isBabyVisible)
                        showBabyButton.sprite = showBaby;
                    else
                        showBabyButton.sprite = showBabyX;
                    break;

                case EVENT_TYPE.SHOW_TUTORIAL_IN_PLAY:
                    GoTutorial();
                    break;

                // The ad result goes to whichever chance window is open; in any other status it is
                // ignored.
                case EVENT_TYPE.REWARD_AD_FINISHED:
                    switch (nowStatus)
                    {
                        case (int)UI_STATUS.CHANCE_TO_GET_MORE_BABY:
                            //code of give one more chance
                            GetMoreBabyFinished();
                            break;
                        case (int)UI_STATUS.CHANCE_TO_CONTINUE:
                            //code of give one more chance
                            ContinueFinished();
                            break;
                    }
                    break;

                case EVENT_TYPE.REWARD_AD_SKIPPED:
                    switch (nowStatus)
                    {
                        case (int)UI_STATUS.CHANCE_TO_GET_MORE_BABY:
                            //code of non get chance
                            GetMoreBabySkipped();
                            break;
                        case (int)UI_STATUS.CHANCE_TO_CONTINUE:
                            //code of non get chance
                            ContinueSkipped();
                            break;
                    }
                    break;

                case EVENT_TYPE.REWARD_AD_FAILED:
                    switch (nowStatus)
                    {
                        case (int)UI_STATUS.CHANCE_TO_GET_MORE_BABY:
                            //code of non get chance
                            GetMoreBabyFailed();
                            break;
                        case (int)UI_STATUS.CHANCE_TO_CONTINUE:
                            //code of non get chance
                            ContinueFailed();
                            break;
                    }
                    break;

                case EVENT_TYPE.CHANCE_TO_GET_MORE_BABY:
                    ShowChanceToGetMoreBaby();
                    break;

                case EVENT_TYPE.CHANCE_TO_CONTINUE:
                    ShowChanceToContinue();
                    break;

                // Starts the 3, 2, 1 countdown that follows a watched continue ad.
                case EVENT_TYPE.CONTINUE_COUNTDOWN:
                    StartCoroutine(ContinueCountDown());
                    break;

                // A purchase closes the no-ads window if it is the current screen.
                case EVENT_TYPE.NO_ADS_ACTIVATE:
                    CloseNoAdsWindow();
                    break;

                // Updates the sign-in sprite only while settings are open with the button visible.
                case EVENT_TYPE.GPGS_SIGNIN_COMPLETE:
                    if (nowStatus == (int)UI_STATUS.SETTINGS && googlePlaySignInButton.gameObject.activeSelf)
                    {
                        if (gpgsMgrScript.isSignIn())
                            googlePlaySignInButton.sprite = signedInSprite;
                        else
                            googlePlaySignInButton.sprite = signedOutSprite;
                    }
                    break;
            }
        }
    }
}
