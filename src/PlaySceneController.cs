/*
 * Runs one play session. Start derives difficulty and world from the manager's level, builds
 * ground and five background layers from pooled prefabs, and starts the intro coroutines. Update
 * turns a press and release into a charged jump. Each STOP event then drives Stop, which scores
 * the jump, tops up ground, items and backgrounds, and resets the camera drift used in
 * FixedUpdate. The camera's x works as a gauge: reaching 50 starts BillyToAlex, and leaving Amy
 * 121.5 units behind starts BillyToAmy. FALL events choose between a continue offer, staged by
 * ContinuePlay, and game over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Linq;

public class PlaySceneController : MonoBehaviour, IListener
{
    private bool isInfinite;
    /// <summary>
    /// Index into worldData.worldList and the per-world position tables, set in Start; infinite
    /// mode forces 0.
    /// </summary>
    private int world;

    private GameObject player;
    private PlayerController playerController;
    private Rigidbody2D playerRigidbody;
    /// <summary>
    /// Scales the charged jump in Update: the force is maxJumpForce * chargePower + 100, and a wing
    /// jump uses a fixed 0.35 share plus 50.
    /// </summary>
    public float maxJumpForce;
    /// <summary>
    /// True between a grounded Fire1 press and its release; it blocks a second charge and switches
    /// FixedUpdate to the slower charging drift.
    /// </summary>
    private bool isCharging;

    /// <summary>
    /// Rightmost ground or water piece; each new piece is placed from its x and renderer width, and
    /// GetScore reads its x.
    /// </summary>
    private GameObject lastGround;
    /// <summary>
    /// Rightmost object of each background layer, kinds 1 to 5 in CreateBackObject; a layer is
    /// extended while its last object is left of x 365.
    /// </summary>
    private GameObject lastBackground;
    private GameObject lastBackObject1;
    private GameObject lastBackObject2;
    private GameObject lastBackObject3;
    private GameObject lastBackObject4;
    /// <summary>
    /// Entry 0 lists ground prefab ids by ground type, with 13 used as water when the list has at
    /// least 14 entries; entries 1 to 5 list each background layer's prefabs in cycling order.
    /// </summary>
    private List<List<int>> worldObjects;
    private Vector3 firstGroundPos;
    private List<List<Vector3>> firstBackObjectPosList;
    private List<List<float>> backObjectDistanceList;
    /// <summary>
    /// Percent weights for water counts 1 to 11, summing to 100; SetWaterNum draws from them, so
    /// two or three tiles are most likely.
    /// </summary>
    private int[] waterProbability = { 14, 28, 29, 13, 4, 4, 3, 2, 1, 1, 1 };
    /// <summary>
    /// Percent weights for ground types 0 to 10, filled by SetGroundProbability from difficulty and
    /// read by GetGroundProbability.
    /// </summary>
    private int[] groundProbability = new int[11];
    private int difficulty = 1;
    /// <summary>
    /// Defaults only; Start overwrites these heights from worldData and lifts the ground ones by 62
    /// in world 4.
    /// </summary>
    private float minGroundPosY = -118f;
    private float maxGroundPosY = -42f;
    private float infiniteGroundPosY = -106f;
    private float waterPosY = -73f;
    /// <summary>
    /// One cycling prefab index per background layer, at index kind - 1; the int fields below are
    /// added by value in Awake, so only this list changes later.
    /// </summary>
    private List<int> backObjectInnerPointer = new List<int>();
    private int backgroundInnerPointer;
    private int backObject1InnerPointer;
    private int backObject2InnerPointer;
    private int backObject3InnerPointer;
    private int backObject4InnerPointer;

    /// <summary>
    /// Raised only by GetScore; FixedUpdate stays idle while it is 0.
    /// </summary>
    private int score;
    /// <summary>
    /// prevPosX holds the last ground's x at take-off and nowPosX its x at landing; GetScore turns
    /// the gap into points.
    /// </summary>
    private float prevPosX;
    private float nowPosX;
    /// <summary>
    /// Set on each charged jump and cleared by GetScore, so one jump adds points at most once.
    /// </summary>
    private bool isScoreIncreasable;

    /// <summary>
    /// True once Amy has been placed, at start on level 1 or by GetScore; Update's Amy distance
    /// checks run only then.
    /// </summary>
    private bool isAmy;
    private GameObject amyFrog;
    private Rigidbody2D amyRigidbody;
    /// <summary>
    /// Set when Amy comes within 117.5 units of the camera, so AMY_APPEAR posts once; in normal
    /// mode it also allows a continue offer.
    /// </summary>
    private bool isAmyAppeared;
    /// <summary>
    /// Score at which GetScore places Amy; the large default stays on level 1, where Amy is placed
    /// at start instead.
    /// </summary>
    private float amyStartingScore = 100000;
    public LovingFrog animationScript;
    public GameObject gameCamera;

    private bool isDead;
    /// <summary>
    /// Set when a Billy sequence begins; it freezes camera drift, scoring and FALL handling, and
    /// keeps a second sequence from starting.
    /// </summary>
    private bool isBilly;
    /// <summary>
    /// Pointer id checked with IsPointerOverGameObject so presses on UI elements neither charge nor
    /// jump.
    /// </summary>
    private int pointerId;
    /// <summary>
    /// Set by ContinuePlay, so a later fall in the same run goes straight to game over.
    /// </summary>
    private bool continueAlready;
    private bool isSuccess;
    /// <summary>
    /// Makes FALL handled once until StartContinuePlay clears it.
    /// </summary>
    private bool isFall;

    /// <summary>
    /// False for 0.16 s after each STOP; the grounded camera drift in FixedUpdate waits for it.
    /// </summary>
    private bool billyTimer;
    /// <summary>
    /// Grounded drift speed in units per second, recalculated by SetBillySpeed on every STOP.
    /// </summary>
    private float billySpeed = 0.2f;
    /// <summary>
    /// Target x spacing between items; SetItemsInWorld accepts a spot up to 50 short of it and at
    /// most 560 from the last item.
    /// </summary>
    private float itemDistance = 510f;
    private float firstItemXPosition = 150f;
    private GameObject lastItem;


    /// <summary>
    /// True while a continue is offered or staged; FixedUpdate and GetScore return early until
    /// StartContinuePlay clears it.
    /// </summary>
    private bool readyToContinue;
    /// <summary>
    /// ContinuePlay brings the ItemSpot nearest this x toward it and respawns the player there;
    /// amyContinuePositionX chooses the spot for Amy.
    /// </summary>
    private float alexContinuePositionX = -71.5f;
    private float amyContinuePositionX = 180f;
    public Vector3 playerStartingPos = new Vector3(-75.5f, -32.003f, 0f);

    private void Awake()
    {
        score = 0;
        isDead = false;
        isBilly = false;
        isSuccess = false;
        // The ints are copied by value, so the list starts as five zeros and is the only pointer
        // state updated afterwards.
        backObjectInnerPointer.Add(backgroundInnerPointer);
        backObjectInnerPointer.Add(backObject1InnerPointer);
        backObjectInnerPointer.Add(backObject2InnerPointer);
        backObjectInnerPointer.Add(backObject3InnerPointer);
        backObjectInnerPointer.Add(backObject4InnerPointer);
        pointerId = 0;
    }
    void Start()
    {
        continueAlready = false;
        isAmyAppeared = false;
        isFall = false;
        GameManager.Instance.inputAllowed = false;
        GameManager.Instance.score = score;
        GameManager.Instance.PostNotification(EVENT_TYPE.GO_PLAY, this);
        // Example: level 1 gives difficulty 1, level 3 gives 27, and level 44 gives 396, which the
        // cap below lowers to 395.
        if (GameManager.Instance.gameLevel == 1)
        {
            difficulty = GameManager.Instance.gameLevel;
        }
        else
        {
            difficulty = GameManager.Instance.gameLevel * 9;
        }
        // Example: levels 1 to 5 map to world 1, 6 to 10 to world 2 and 26 to 30 wrap to world 0;
        // level 31 starts over at world 1.
        world = ((GameManager.Instance.gameLevel - 1) / 5 + 1) % 6;
        isInfinite = GameManager.Instance.isInfinite;
        if (isInfinite)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.INFINITE_MODE, this);
            difficulty = 2579;
            world = 0;
        }
        else
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.NORMAL_PLAY_MODE, this);

            if (difficulty >= 395)
            {
                difficulty = 395;
            }
        }
        // Must follow the difficulty setup and come before CreateGround, which draws ground types
        // from this table.
        SetGroundProbability();

        // On level 1 outside infinite mode this also places Amy at x 70.5, so Update's Amy checks
        // have an object to read.
        SetAmyStartingScore();

        GameManager.Instance.AddListener(EVENT_TYPE.STOP, this);
        GameManager.Instance.AddListener(EVENT_TYPE.SUCCESS, this);
        GameManager.Instance.AddListener(EVENT_TYPE.FALL, this);
        GameManager.Instance.AddListener(EVENT_TYPE.DIE, this);
        GameManager.Instance.AddListener(EVENT_TYPE.BILLY_TO_AMY, this);
        GameManager.Instance.AddListener(EVENT_TYPE.BILLY_TO_ALEX, this);
        GameManager.Instance.AddListener(EVENT_TYPE.AMY_RESPAWN, this);
        GameManager.Instance.AddListener(EVENT_TYPE.CONTINUE, this);
        GameManager.Instance.AddListener(EVENT_TYPE.START_CONTINUE_PLAY, this);

        // The world data must be loaded before the world 4 shift and before CreateGround and
        // CreateBackObject read it.
        worldObjects = GameManager.Instance.worldData.worldList[world];

        firstGroundPos = GameManager.Instance.worldData.firstGroundPos;
        minGroundPosY = GameManager.Instance.worldData.minGroundPosY;
        maxGroundPosY = GameManager.Instance.worldData.maxGroundPosY;
        infiniteGroundPosY = GameManager.Instance.worldData.infiniteGroundPosY;

        firstBackObjectPosList = GameManager.Instance.worldData.firstBackObjectPosList;
        backObjectDistanceList = GameManager.Instance.worldData.backObjectDistanceList;

        waterPosY = GameManager.Instance.worldData.waterPosY;

        // World 4 lifts every ground height, including the first piece, by 62 units; waterPosY
        // keeps its loaded value.
        if(world == 4)
        {
            infiniteGroundPosY += 62f;
            minGroundPosY += 62f;
            maxGroundPosY += 62f;
            firstGroundPos = new Vector3(firstGroundPos.x, firstGroundPos.y + 62f, 0);
        }

        // Builds left to right: the player, then ground until the newest piece reaches x 400, then
        // each background layer until it reaches x 365.
        CreatePlayer(-2);
        CreateGround();
        CreateBackObject(lastBackground, 1);
        CreateBackObject(lastBackObject1, 2);
        CreateBackObject(lastBackObject2, 3);
        CreateBackObject(lastBackObject3, 4);
        CreateBackObject(lastBackObject4, 5);

        // Infinite runs and cleared levels enable input after 0.2 s; any other visit plays the
        // tutorial and opening, then saves the level with a count of 0 so later visits skip it.
        if (GameManager.Instance.isInfinite || GameManager.Instance.levelClearCount.ContainsKey(GameManager.Instance.gameLevel))
        {
            StartCoroutine(GameStart());
        }
        else if (!GameManager.Instance.isInfinite && !GameManager.Instance.levelClearCount.ContainsKey(GameManager.Instance.gameLevel))
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.BILLY_IS_COMING, this);
            StartCoroutine(GoTutorial());
            GameManager.Instance.levelClearCount.Add(GameManager.Instance.gameLevel, 0);
            ES2.Save(GameManager.Instance.levelClearCount, "myFile.txt?tag=levelClearCount");
        }
        if (!GameManager.Instance.isPlayingBgmNow)
        {
            GameManager.Instance.isPlayingBgmNow = true;
        }

        // Both animation loops end by themselves once this object is inactive or the active
        // scene's build index is no longer 1.
        StartCoroutine(WaterAnimate());
        if (world == 5)
        {
            StartCoroutine(FireAnimate());
        }
        SetItemsInWorld();

        GameManager.Instance.isWingActive = false;
    }
    IEnumerator GameStart()
    {
        yield return new WaitForSeconds(0.2f);
        GameManager.Instance.inputAllowed = true;
    }
    /// <summary>
    /// Posts WATER_ANIMATE with frame index 0 to 3, one every 0.2 s; the checks on both sides of
    /// the wait stop it within one step once the scene or object goes away.
    /// </summary>
    IEnumerator WaterAnimate()
    {
        WaitForSeconds animationTerm = new WaitForSeconds(0.2f);
        while (gameObject.activeSelf && SceneManager.GetActiveScene().buildIndex == 1)
        {
            for (int i = 0; i < 4; i++)
            {
                GameManager.Instance.PostNotification(EVENT_TYPE.WATER_ANIMATE, this, i);
                if (!gameObject.activeSelf || SceneManager.GetActiveScene().buildIndex != 1)
                {
                    break;
                }
                yield return animationTerm;
                if (!gameObject.activeSelf || SceneManager.GetActiveScene().buildIndex != 1)
                {
                    break;
                }

            }
        }
    }
    /// <summary>
    /// Same loop as WaterAnimate with two frames, started only in world 5.
    /// </summary>
    IEnumerator FireAnimate()
    {
        WaitForSeconds animationTerm = new WaitForSeconds(0.2f);
        while (gameObject.activeSelf && SceneManager.GetActiveScene().buildIndex == 1)
        {
            for (int i = 0; i < 2; i++)
            {
                GameManager.Instance.PostNotification(EVENT_TYPE.FIRE_ANIMATE, this, i);
                if (!gameObject.activeSelf || SceneManager.GetActiveScene().buildIndex != 1)
                {
                    break;
                }
                yield return animationTerm;
                if (!gameObject.activeSelf || SceneManager.GetActiveScene().buildIndex != 1)
                {
                    break;
                }

            }
        }
    }
    /// <summary>
    /// Levels 1 and 6 raise the tutorial flag and wait for the manager to clear it; other levels
    /// pass straight through, and the opening hop and camera pan then run side by side.
    /// </summary>
    IEnumerator GoTutorial()
    {
        if(GameManager.Instance.gameLevel == 1 || GameManager.Instance.gameLevel == 6)
        {
            GameManager.Instance.isTutorial = true;
            GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_TUTORIAL_IN_PLAY, this);
        }
        while (GameManager.Instance.isTutorial && gameObject.activeSelf)
        {
            yield return null;
        }
        yield return null;
        StartCoroutine(OpenningBilly());
        StartCoroutine(OpenningBillyCamera());
    }
    /// <summary>
    /// Pops pool id -3 off screen at the left and makes it hop three times, 0.2 s apart, posting a
    /// jump sound and a LANDING for each; it returns to the pool 0.6 s after the last landing.
    /// </summary>
    IEnumerator OpenningBilly()
    {

        GameObject billy = GameManager.Instance.PopFromPool(-3, GameManager.Instance.objectPoolParent);
        billy.transform.position = new Vector3(-196.5f, -32f, 0f);
        billy.SetActive(true);
        yield return null;
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(0.2f);
            billy.gameObject.GetComponent<BillyController>().Jump();
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP_SOUND, this, 0);
            // The frame waits let the jump change the vertical velocity before the test; the test
            // needs an exact zero, so a landing counts only once the body is at rest.
            yield return null;
            while (gameObject.activeSelf)
            {
                yield return null;
                if (billy.gameObject.GetComponent<Rigidbody2D>().velocity.y == 0)
                {
                    billy.gameObject.GetComponent<BillyController>().Landing();
                    GameManager.Instance.PostNotification(EVENT_TYPE.LANDING, this);
                    break;
                }
            }
        }
        yield return new WaitForSeconds(0.6f);
        billy.gameObject.GetComponent<PrefabController>().GoBackToPool();
    }
    /// <summary>
    /// Pans left at 90 units per second to x -65, about 0.72 s from 0, holds 0.5 s, pans back at 70
    /// units per second to 0, about 0.93 s, then posts READY_TO_START and enables input.
    /// </summary>
    IEnumerator OpenningBillyCamera()
    {
        yield return new WaitForSeconds(0.2f);
        while (gameObject.activeSelf && gameCamera.transform.position.x > -65f)
        {
            yield return null;
            gameCamera.transform.position = new Vector3(Mathf.Clamp(gameCamera.transform.position.x - (Time.deltaTime * 90), -65f, 0), 0, -10);
        }
        yield return new WaitForSeconds(0.5f);
        while (gameObject.activeSelf && gameCamera.transform.position.x < 0f)
        {
            yield return null;
            gameCamera.transform.position = new Vector3(Mathf.Clamp(gameCamera.transform.position.x + (Time.deltaTime * 70), -65f, 0), 0, -10);
        }
        GameManager.Instance.PostNotification(EVENT_TYPE.READY_TO_START, this);
        GameManager.Instance.inputAllowed = true;
    }
    /// <summary>
    /// Levels 2 to 5 use fixed thresholds, and later levels use 5 + level + (level / 10) * 10 with
    /// integer division, plus 100 on each multiple of 5. Examples: level 5 gives 50 + 45 = 95,
    /// level 6 gives 11, level 12 gives 27, and level 15 gives 130.
    /// </summary>
    void SetAmyStartingScore()
    {
        if (GameManager.Instance.gameLevel == 1)
        {
            if (GameManager.Instance.isInfinite)
            {
                return;
            }
            isAmy = true;
            GameObject frog = GameManager.Instance.PopFromPool(-1, GameManager.Instance.objectPoolParent);
            float amyPosX = 70.5f;
            float amyPosY = -32f;
            frog.transform.position = new Vector3(amyPosX, amyPosY, 0);
            frog.SetActive(true);
            amyFrog = frog;
            amyRigidbody = amyFrog.GetComponent<Rigidbody2D>();
        }
        else if (GameManager.Instance.gameLevel == 2)
        {
            amyStartingScore = 10;
        }
        else if (GameManager.Instance.gameLevel == 3)
        {
            amyStartingScore = 20;
        }
        else if (GameManager.Instance.gameLevel == 4)
        {
            amyStartingScore = 30;
        }
        else if (GameManager.Instance.gameLevel == 5)
        {
            amyStartingScore = 50 + difficulty;
        }
        else
        {
            amyStartingScore = 5 + GameManager.Instance.gameLevel + ((GameManager.Instance.gameLevel / 10) * 10);
        }
        if(GameManager.Instance.gameLevel > 5 && GameManager.Instance.gameLevel % 5 == 0)
        {
            amyStartingScore += 100f;
        }
    }
    void Update()
    {
        // A press starts charging only on the ground, with input allowed, not over UI and before
        // success; a release under the same conditions fires the jump.
        if (Input.GetButtonDown("Fire1") && !playerController.isJumping && !isCharging
            && GameManager.Instance.inputAllowed
            && !EventSystem.current.IsPointerOverGameObject(pointerId)
            && !isSuccess)
        {
            playerController.headDown = true;
            isCharging = true;
        }
        if (Input.GetButtonUp("Fire1") && !playerController.isJumping && isCharging
            && GameManager.Instance.inputAllowed
            && !EventSystem.current.IsPointerOverGameObject(pointerId)
            && !isSuccess)
        {
            isCharging = false;
            playerController.headDown = false;
            // Example: maxJumpForce 500 and chargePower 0.5 give 350; with zero charge the +100
            // still gives 100.
            playerController.Jump(maxJumpForce * playerController.chargePower + 100);
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, playerController.chargePower);
            // Records the last ground's x at take-off; GetScore subtracts its x at landing from
            // this.
            prevPosX = nowPosX;
            isScoreIncreasable = true;
        }
        // While airborne with wings active, a press gives a fixed boost of 0.35 * maxJumpForce +
        // 50 and posts WING_JUMP_STOP.
        if(Input.GetButtonDown("Fire1") && playerController.isJumping && !isCharging &&
            GameManager.Instance.inputAllowed
            && !EventSystem.current.IsPointerOverGameObject(pointerId)
            && !isSuccess && GameManager.Instance.isWingActive)
        {
            //jump
            playerController.WingJump(maxJumpForce * 0.35f + 50);
            GameManager.Instance.PostNotification(EVENT_TYPE.WING_JUMP_STOP, this);
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 0.35f);
        }
        // Starts BillyToAmy once the camera is 121.5 units or more past Amy; this repeats each
        // frame until isBilly is set, and the coroutine's isBilly checks let only one go on.
        if (!GameManager.Instance.isInfinite && isAmy)
        {
            if (gameCamera.transform.position.x > amyFrog.transform.position.x)
            {
                if (gameCamera.transform.position.x - amyFrog.transform.position.x >= 121.5f
                    && !isBilly
                    && !isSuccess)
                {
                    StartCoroutine(BillyToAmy());
                }
            }
        }
        if (!GameManager.Instance.isInfinite && isAmy && !isAmyAppeared)
        {
            if (amyFrog.transform.position.x - gameCamera.transform.position.x <= 117.5f)
            {
                isAmyAppeared = true;
                GameManager.Instance.PostNotification(EVENT_TYPE.AMY_APPEAR, this);
            }
        }
    }
    /// <summary>
    /// Polls up to 12 times, 0.1 s apart, for Amy's vertical velocity to be zero. Then it pops
    /// Billy far off screen, disables input and posts STOP and BILLY_TO_AMY; it gives up if Amy
    /// never rests.
    /// </summary>
    IEnumerator BillyToAmy()
    {
        if (isBilly || isDead)
        {
            yield break;
        }
        int i = 0;
        while (!isBilly && i < 12 && gameObject.activeSelf
            && !isDead)
        {
            if (amyRigidbody.velocity.y == 0)
            {
                if (!isBilly
                    && SceneManager.GetActiveScene().buildIndex == 1)
                {
                    isBilly = true;
                    GameObject billy = GameManager.Instance.PopFromPool(-3, GameManager.Instance.objectPoolParent);
                    billy.transform.position = new Vector3(1000, 1000, 0);
                    billy.SetActive(true);
                    GameManager.Instance.inputAllowed = false;
                    // Setting None first clears every freeze flag, then only rotation is frozen
                    // again.
                    playerRigidbody.constraints = RigidbodyConstraints2D.None;
                    playerRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
                    playerRigidbody.velocity = new Vector2(-lastGround.GetComponent<Rigidbody2D>().velocity.x, playerRigidbody.velocity.y);
                    GameManager.Instance.PostNotification(EVENT_TYPE.STOP, this);
                    GameManager.Instance.PostNotification(EVENT_TYPE.BILLY_TO_AMY, this);
                    yield return new WaitForSeconds(0.5f);
                    // After 0.5 s the camera tweens over 1.5 s to 60 units right of Amy.
                    gameCamera.transform.DOMoveX(amyFrog.transform.position.x + 60f, 1.5f);
                    yield break;
                }
                else
                {
                    yield break;
                }
            }
            i++;
            yield return new WaitForSeconds(0.1f);

        }

    }
    /// <summary>
    /// Same polling as BillyToAmy but waits for the player's vertical velocity, leaves the player's
    /// constraints alone and tweens the camera to x -10.
    /// </summary>
    IEnumerator BillyToAlex()
    {
        if (isBilly || isDead)
        {
            yield break;
        }
        int i = 0;
        while (!isBilly && i < 12 && gameObject.activeSelf
            && !isDead)
        {
            if (playerRigidbody.velocity.y == 0)
            {
                if (!isBilly
                    && SceneManager.GetActiveScene().buildIndex == 1)
                {
                    isBilly = true;
                    GameObject billy = GameManager.Instance.PopFromPool(-3, GameManager.Instance.objectPoolParent);
                    billy.transform.position = new Vector3(1000, 1000, 0);
                    billy.SetActive(true);
                    GameManager.Instance.inputAllowed = false;
                    GameManager.Instance.PostNotification(EVENT_TYPE.STOP, this);
                    GameManager.Instance.PostNotification(EVENT_TYPE.BILLY_TO_ALEX, this);
                    yield return new WaitForSeconds(0.5f);
                    gameCamera.transform.DOMoveX(-10f, 1.5f);
                    yield break;
                }
                else
                {
                    yield break;
                }
            }
            i++;
            yield return new WaitForSeconds(0.1f);

        }

    }
    /// <summary>
    /// Holds grounded camera drift off for 0.16 s after each STOP.
    /// </summary>
    IEnumerator BillyTimer()
    {
        billyTimer = false;
        yield return new WaitForSeconds(0.16f);
        billyTimer = true;
    }
    /// <summary>
    /// Maps score to a per-second drift rate. Above 200 it rises in fixed bands, mostly 0.03 apart,
    /// to 1.77 at 1500; the result is multiplied by 55.
    /// </summary>
    void SetBillySpeed()
    {
        if (score >= 1500)
        {
            billySpeed = 1.77f;
        }
        else if (score >= 1200)
        {
            billySpeed = 1.65f;
        }
        else if (score >= 1000)
        {
            billySpeed = 1.59f;
        }
        else if (score >= 900)
        {
            billySpeed = 1.56f;
        }
        else if (score >= 800)
        {
            billySpeed = 1.53f;
        }
        else if (score >= 750)
        {
            billySpeed = 1.50f;
        }
        else if (score >= 700)
        {
            billySpeed = 1.47f;
        }
        else if (score >= 650)
        {
            billySpeed = 1.44f;
        }
        else if (score >= 600)
        {
            billySpeed = 1.41f;
        }
        else if (score >= 550)
        {
            billySpeed = 1.38f;
        }
        else if (score >= 500)
        {
            billySpeed = 1.35f;
        }
        else if (score >= 450)
        {
            billySpeed = 1.32f;
        }
        else if (score >= 400)
        {
            billySpeed = 1.29f;
        }
        else if (score >= 350)
        {
            billySpeed = 1.26f;
        }
        else if (score >= 300)
        {
            billySpeed = 1.23f;
        }
        else if (score >= 250)
        {
            billySpeed = 1.20f;
        }
        else if (score >= 200)
        {
            billySpeed = 1.17f;
        }
        else
        {
            // Example: score 0 gives 0.2, raised to 0.57, which is 31.35 after scaling; score 100
            // gives 0.825, or 45.375; from 151 the 1.14 cap applies.
            billySpeed = Mathf.Clamp(0.2f + score / 160f, 0.57f, 1.14f);
        }
        billySpeed *= 55;
    }
    void FixedUpdate()
    {
        // Nothing moves before the first points, after death or while a continue is pending.
        if (score <= 0 || isDead || readyToContinue)
        {
            return;
        }
        if (!isSuccess && !isBilly)
        {
            // Camera x is clamped to 0 to 51. Jumping pulls it left at (0.18 + jumpingPower *
            // 0.24) * 55 units per second, about 23.1 for jumpingPower 1; standing pushes it
            // right.
            if (playerController.isJumping)
            {
                gameCamera.transform.position = new Vector3(Mathf.Clamp((gameCamera.transform.position.x) - ((0.18f + (playerController.jumpingPower * 0.24f)) * Time.deltaTime) * 55, 0f, 51f), 0, -10);
            }
            else if (!playerController.isJumping)
            {
                // The else pairs with the inner isCharging test, so neither grounded branch runs
                // while billyTimer is false. Charging drift is billySpeed * 2 / (3 + chargePower):
                // billySpeed 66 and chargePower 0.5 give about 37.7 units per second, against 66
                // when idle.
                if(billyTimer)
                if (isCharging)
                {
                    gameCamera.transform.position = new Vector3(Mathf.Clamp((gameCamera.transform.position.x) + ((billySpeed / (3 + playerController.chargePower)) * 2) * Time.deltaTime, 0f, 51f), 0, -10);
                }
                else
                {
                    gameCamera.transform.position = new Vector3(Mathf.Clamp((gameCamera.transform.position.x) + ((billySpeed) * Time.deltaTime), 0f, 51f), 0, -10);
                }
            }
        }
        else if (isSuccess && !isBilly)
        {
            // After success the camera slides left at 0.55 * 55 = 30.25 units per second.
            gameCamera.transform.position = new Vector3(Mathf.Clamp((gameCamera.transform.position.x) - ((0.55f * Time.deltaTime) * 55), 0f, 51f), 0, -10);
        }


        // Runs every physics step while x is 50 or more; BillyToAlex's isBilly checks let only one
        // coroutine proceed.
        if (!isBilly)
        {
            if (gameCamera.transform.position.x >= 50f)
            {
                StartCoroutine(BillyToAlex());
            }
        }
    }
    /// <summary>
    /// Pops the given pool id at playerStartingPos, then takes the controller and rigidbody from
    /// whatever object the Player tag finds.
    /// </summary>
    void CreatePlayer(int frogNum)
    {
        GameObject frog = GameManager.Instance.PopFromPool(frogNum, GameManager.Instance.objectPoolParent);
        frog.transform.position = playerStartingPos;
        frog.SetActive(true);
        player = GameObject.FindWithTag("Player");
        playerController = player.GetComponent<PlayerController>();
        playerRigidbody = player.GetComponent<Rigidbody2D>();
    }
    /// <summary>
    /// Fills the 11 weights from difficulty so they total 100. Each step of 5 difficulty takes 10
    /// more from the top weight, remains splits the final value further, and the rest is shared
    /// evenly over the lower types.
    /// </summary>
    void SetGroundProbability()
    {
        float totalProbability = 100;
        int prevProbability = 100;
        int currentProbability = 100;
        int probabilityTerm = 5;
        // Example: difficulty 27 gives choice 5 and remains 1. The loop ends at 50, so type 10
        // gets 50 / 2 = 25 and types 0 to 9 get 75 / 10 = 7 each. The sum is 95, so type 9 gets
        // the missing 5 for 12. Difficulty 1 gives type 10 all 100.
        int choice = (difficulty - 1) / probabilityTerm;
        int remains = (difficulty - 1) % probabilityTerm;
        int settedTargetIndex = groundProbability.Length - 1;
        int count = 0;

        for (int i = 0; i <= choice; i++)
        {
            currentProbability = prevProbability - (count * 10);
            count++;
            // Once the running value drops below 10, the current top slot is fixed at 2 and the
            // target moves one type lower with 2 less to share. The countdown restarts from there,
            // and reaching index 0 ends the loop.
            if (currentProbability < 10)
            {
                groundProbability[settedTargetIndex] = 2;
                settedTargetIndex--;
                prevProbability -= 2;
                count = 1;
                currentProbability = prevProbability;
                if (settedTargetIndex == 0)
                {
                    break;
                }
                continue;
            }
        }
        if (settedTargetIndex != 0)
        {
            groundProbability[settedTargetIndex] = currentProbability / (remains + 1);
        }
        else if (settedTargetIndex == 0)
        {
            groundProbability[settedTargetIndex] = currentProbability;
        }
        prevProbability = 0;
        for (int i = 0; i < groundProbability.Length; i++)
        {
            prevProbability += groundProbability[i];
        }

        // Raising the index keeps the shared count at 1 or more, so the division below never
        // divides by zero.
        if (settedTargetIndex == 0)
        {
            settedTargetIndex++;
        }
        int settedCount = settedTargetIndex;
        for (int i = 0; i < settedCount; i++)
        {
            groundProbability[i] = (int)((totalProbability - prevProbability) / settedCount);
        }
        prevProbability = 0;
        for (int i = 0; i < groundProbability.Length; i++)
        {
            prevProbability += groundProbability[i];
        }

        // Integer division can leave the total short of 100; the gap goes to the highest evenly
        // shared type.
        if (prevProbability < totalProbability)
        {
            groundProbability[(settedTargetIndex - 1)] += (int)(totalProbability - prevProbability);
        }

    }
    /// <summary>
    /// Draws 1 to 100, since the int overload excludes 101, and returns the first type whose
    /// running total reaches the draw. With the difficulty 27 table, draws 1 to 7 give type 0, 64
    /// to 75 give type 9 and 76 to 100 give type 10.
    /// </summary>
    int GetGroundProbability()
    {
        int choice = Random.Range(1, 101);
        int prevProbability = 0;
        int count = 0;

        for (int i = 0; i < groundProbability.Length; i++)
        {
            prevProbability += groundProbability[i];
            if (choice <= prevProbability)
            {
                count = i;
                break;
            }
        }
        return count;

    }
    /// <summary>
    /// Same draw over waterProbability, shifted by one to return 1 to 11: draws 1 to 14 give 1, 15
    /// to 42 give 2, 43 to 71 give 3 and 100 gives 11.
    /// </summary>
    int SetWaterNum()
    {
        int choice = Random.Range(1, 101);
        int prevProbability = 0;
        int count = 0;

        for (int i = 0; i < waterProbability.Length; i++)
        {
            prevProbability += waterProbability[i];
            if (choice <= prevProbability)
            {
                count = i;
                break;
            }
        }
        return count + 1;
    }
    /// <summary>
    /// Picks a random height in the world's range. For water counts 1 to 4 and 9 to 11 it caps the
    /// rise over the previous piece and never goes above -42; counts 5 to 8 have no cap. Example:
    /// previous y -110, one tile and a draw of -60 make a 50 rise over the 32 limit, so the height
    /// becomes -78.
    /// </summary>
    float SetGroundHeight(int waterNum)
    {
        float ground = Random.Range(minGroundPosY, maxGroundPosY);
        // This runs before the water for this gap is placed, so lastGround is still the previous
        // land piece.
        float groundRes = ground - lastGround.transform.position.y;
        switch (waterNum)
        {
            case 1:
                if (groundRes > 32)
                {
                    ground = Mathf.Min(lastGround.transform.position.y + 32, -42);
                }
                break;
            case 2:
                if (groundRes > 49)
                {
                    ground = Mathf.Min(lastGround.transform.position.y + 49, -42);
                }
                break;
            case 3:
                if (groundRes > 68)
                {
                    ground = Mathf.Min(lastGround.transform.position.y + 68, -42);
                }
                break;
            case 4:
                if (groundRes > 73)
                {
                    ground = Mathf.Min(lastGround.transform.position.y + 73, -42);
                }
                break;
            case 9:
                if (groundRes > 77)
                {
                    ground = Mathf.Min(lastGround.transform.position.y + 77, -42);
                }
                break;
            case 10:
                if (groundRes > 51)
                {
                    ground = Mathf.Min(lastGround.transform.position.y + 51, -42);
                }
                break;
            case 11:
                if (groundRes > 22)
                {
                    ground = Mathf.Min(lastGround.transform.position.y + 22, -42);
                }
                break;
        }
        // World 3 discards the above and always uses the flat height.
        if (world == 3)
        {
            ground = infiniteGroundPosY;
        }
        return ground;
    }
    /// <summary>
    /// Seeds the first piece from worldObjects[0][10] at firstGroundPos when none exists, adds one
    /// gap and piece, and recurses through AddGround until the newest piece reaches x 400.
    /// </summary>
    void CreateGround()
    {
        if (lastGround == null)
        {
            GameObject ground = GameManager.Instance.PopFromPool(worldObjects[0][10], GameManager.Instance.objectPoolParent);
            ground.transform.position = firstGroundPos;
            ground.SetActive(true);
            lastGround = ground;
        }

        int groundType = GetGroundProbability();
        int waterNum;

        Renderer lastGroundRenderer = lastGround.GetComponent<Renderer>();
        float lastGroundSizeX = lastGroundRenderer.bounds.size.x;
        // After a piece 300 or more wide, type 10 follows directly, and other types get type 12,
        // then water, then the chosen piece. After a narrower one, type 10 comes after water and
        // type 11, and other types follow their water.
        if (lastGroundSizeX >= 300)
        {
            if (groundType == 10)
            {
                waterNum = 0;
                GroundPopFromPool(groundType, waterNum);
            }
            else if (groundType != 10)
            {
                waterNum = SetWaterNum();

                GroundPopFromPool(12, waterNum);
                GroundPopFromPool(groundType, waterNum);
            }
        }
        else if (lastGroundSizeX < 300)
        {
            if (groundType == 10)
            {
                waterNum = SetWaterNum();
                GroundPopFromPool(11, waterNum);
                GroundPopFromPool(groundType, waterNum);
            }
            else if (groundType != 10)
            {
                waterNum = SetWaterNum();
                GroundPopFromPool(groundType, waterNum);
            }
        }

        AddGround();
    }
    void AddGround()
    {
        if (lastGround.transform.position.x < 400)
        {
            CreateGround();
        }
    }
    /// <summary>
    /// Types 10 and above sit at the flat height, and lower types get a height from
    /// SetGroundHeight. Types below 10 and type 11 come after waterNum water pieces when the world
    /// has entry 13; otherwise they leave a 16-unit gap per water count.
    /// </summary>
    void GroundPopFromPool(int groundType, int waterNum)
    {
        float waterPosX = 0;
        float groundPosY;

        if (groundType >= 10)
        {
            groundPosY = infiniteGroundPosY;
        }
        else
        {
            groundPosY = SetGroundHeight(waterNum);
        }
        if (groundType < 10 || groundType == 11)
        {
            if (worldObjects[0].Count >= 14)
            {
                for (int i = 0; i < waterNum; i++)
                {
                    CreateWater();
                }
            }
            else
            {
                waterPosX = (waterNum * 16f);
            }
        }

        GameObject ground = GameManager.Instance.PopFromPool(worldObjects[0][groundType], GameManager.Instance.objectPoolParent);

        Renderer lastGroundRenderer = lastGround.GetComponent<Renderer>();
        float lastGroundSizeX = lastGroundRenderer.bounds.size.x;
        Renderer groundRenderer = ground.GetComponent<Renderer>();
        float groundSizeX = groundRenderer.bounds.size.x;
        // Pieces join edge to edge with a 0.001 overlap. A 200-wide piece at x 100 followed by a
        // 100-wide one gives 100 + 100 + 50 - 0.001 = 249.999, plus any gap.
        float groundPos = lastGroundSizeX / 2 + groundSizeX / 2 - 0.001f;
        ground.transform.position = new Vector3(lastGround.transform.position.x + groundPos + waterPosX, groundPosY, 0);
        ground.SetActive(true);
        lastGround = ground;
        // nowPosX follows the newest piece, so the next take-off reference reads it.
        nowPosX = lastGround.transform.position.x;
    }
    /// <summary>
    /// Adds one water piece after lastGround at waterPosY with the same edge overlap and makes it
    /// lastGround, so the next piece follows it.
    /// </summary>
    void CreateWater()
    {
        GameObject water = GameManager.Instance.PopFromPool(worldObjects[0][13], GameManager.Instance.objectPoolParent);

        Renderer lastGroundRenderer = lastGround.GetComponent<Renderer>();
        float lastGroundSizeX = lastGroundRenderer.bounds.size.x;
        Renderer waterRenderer = water.GetComponent<Renderer>();
        float waterSizeX = waterRenderer.bounds.size.x;
        float waterPos = lastGroundSizeX / 2 + waterSizeX / 2 - 0.001f;
        water.transform.position = new Vector3(lastGround.transform.position.x + waterPos, waterPosY, 0);
        water.SetActive(true);
        lastGround = water;


    }
    /// <summary>
    /// Kinds 1 to 5 map to worldObjects entries 1 to 5 and to the five last-object fields. A
    /// missing layer starts at its table position. While the last object is left of x 365, the next
    /// prefab in the cycle goes distance - 0.05 to its right at the same y, and the pointer wraps
    /// to 0 at the end of the list.
    /// </summary>
    void CreateBackObject(GameObject lastBackObject, int kindOfBackObject)
    {
        //kindOfBackObject >= 1
        if (worldObjects[kindOfBackObject].Count == 0 || worldObjects[kindOfBackObject] == null)
        {
            return;
        }
        int innerPointer = backObjectInnerPointer[kindOfBackObject - 1];
        if (lastBackObject == null)
        {
            GameObject backObject = GameManager.Instance.PopFromPool(worldObjects[kindOfBackObject][innerPointer], GameManager.Instance.objectPoolParent);
            backObject.transform.position = firstBackObjectPosList[world][kindOfBackObject - 1];
            backObject.SetActive(true);
            // The parameter is a local copy, so the switch also writes the matching field that
            // Stop passes in later.
            lastBackObject = backObject;
            switch (kindOfBackObject)
            {
                case 1:
                    lastBackground = backObject;
                    break;
                case 2:
                    lastBackObject1 = backObject;
                    break;
                case 3:
                    lastBackObject2 = backObject;
                    break;
                case 4:
                    lastBackObject3 = backObject;
                    break;
                case 5:
                    lastBackObject4 = backObject;
                    break;
            }
            innerPointer++;
            if (innerPointer >= worldObjects[kindOfBackObject].Count)
            {
                innerPointer = 0;
            }
            backObjectInnerPointer[kindOfBackObject - 1] = innerPointer;
        }
        if (lastBackObject != null)
        {
            if (lastBackObject.transform.position.x < 365)
            {
                GameObject backObject = GameManager.Instance.PopFromPool(worldObjects[kindOfBackObject][innerPointer], GameManager.Instance.objectPoolParent);
                backObject.transform.position = new Vector3(lastBackObject.transform.position.x + backObjectDistanceList[world][kindOfBackObject - 1] - 0.05f, lastBackObject.transform.position.y, 0);
                backObject.SetActive(true);
                lastBackObject = backObject;
                switch (kindOfBackObject)
                {
                    case 1:
                        lastBackground = backObject;
                        break;
                    case 2:
                        lastBackObject1 = backObject;
                        break;
                    case 3:
                        lastBackObject2 = backObject;
                        break;
                    case 4:
                        lastBackObject3 = backObject;
                        break;
                    case 5:
                        lastBackObject4 = backObject;
                        break;
                }
                innerPointer++;
                if (innerPointer >= worldObjects[kindOfBackObject].Count)
                {
                    innerPointer = 0;
                }
                backObjectInnerPointer[kindOfBackObject - 1] = innerPointer;
            }
        }
        AddBackObject(lastBackObject, kindOfBackObject);
    }
    /// <summary>
    /// In infinite mode or from level 6, chains pooled items with id 1000 onto ItemSpot objects.
    /// Each item goes on the spot nearest a target x, which is 150 for the first item and the last
    /// item's x + 510 after that, and the method recurses after each placement.
    /// </summary>
    void SetItemsInWorld()
    {
        if (!GameManager.Instance.isInfinite && GameManager.Instance.gameLevel < 6)
        {
            return;
        }
        GameObject[] itemSpots = GameObject.FindGameObjectsWithTag("ItemSpot");
        Vector3 itemSpotVector = new Vector3();

        int spotTargetNumber = 0;

        if (lastItem == null)
        {
            // Linear nearest-spot scan: the best index stays unless the next spot is strictly
            // closer.
            for (int i = 0; i < itemSpots.Length - 1; i++)
            {
                if (Mathf.Abs(firstItemXPosition - itemSpots[spotTargetNumber].transform.position.x) <= Mathf.Abs(firstItemXPosition - itemSpots[i + 1].transform.position.x))
                {
                    itemSpotVector = itemSpots[spotTargetNumber].transform.position;
                }
                else
                {
                    spotTargetNumber = i + 1;
                    itemSpotVector = itemSpots[i + 1].transform.position;
                }
            }

            GameObject item = GameManager.Instance.PopFromPool(1000, GameManager.Instance.objectPoolParent);
            item.transform.position = itemSpotVector;
            item.SetActive(true);
            lastItem = item;
            SetItemsInWorld();

        }

        else if (lastItem != null)
        {
            for (int i = 0; i < itemSpots.Length - 1; i++)
            {
                if (Mathf.Abs((lastItem.transform.position.x + itemDistance) - itemSpots[spotTargetNumber].transform.position.x) <= Mathf.Abs((lastItem.transform.position.x + itemDistance) - itemSpots[i + 1].transform.position.x))
                {
                    itemSpotVector = itemSpots[spotTargetNumber].transform.position;
                }
                else
                {
                    spotTargetNumber = i + 1;
                    itemSpotVector = itemSpots[i + 1].transform.position;
                }
            }
            // The chain stops when the nearest spot lies more than 50 short of the target or over
            // 560 from the last item. Example: a last item at 200 gives target 710; a spot at 650
            // stops the chain, while one at 700 is used and the next target becomes 1210.
            if(itemSpotVector.x < (lastItem.transform.position.x + itemDistance - 50f))
            {
                return;
            }
            else if(Mathf.Abs(itemSpotVector.x - lastItem.transform.position.x) > 560)
            {
                return;
            }
            GameObject item = GameManager.Instance.PopFromPool(1000, GameManager.Instance.objectPoolParent);
            item.transform.position = itemSpotVector;
            item.SetActive(true);
            lastItem = item;
            SetItemsInWorld();
        }

    }
    /// <summary>
    /// Stages a continue. It removes the player and any active Amy, picks the ItemSpot nearest x
    /// -71.5, and runs five passes with JUMP strengths 1, 0.8, 0.5, 0.2 and 0.1. Each pass posts
    /// JUMP each frame until the spot is within 20, 10, 5, 2 or 0.2 units of that x, then posts
    /// STOP.
    /// </summary>
    IEnumerator ContinuePlay()
    {
        continueAlready = true;
        GameManager.Instance.isWingActive = false;
        GameManager.Instance.inputAllowed = false;
        // Keeps FixedUpdate and GetScore idle until StartContinuePlay runs.
        readyToContinue = true;
        if (player.gameObject.activeSelf)
        {
            player.GetComponent<PrefabController>().GoBackToPool();
        }
        GameObject[] amys = GameObject.FindGameObjectsWithTag("Amy");
        if (amys != null && amys.Length > 0)
        {
            for (int i = 0; i < amys.Length; i++)
            {
                if (amys[i].gameObject.activeSelf)
                {
                    amys[i].GetComponent<PrefabController>().GoBackToPool();
                }
            }
        }
        GameObject[] alexSpot = GameObject.FindGameObjectsWithTag("ItemSpot");
        Vector3 targetPositionVector = new Vector3();
        GameObject targetPositionGameObject = alexSpot[0];
        int targetIndex = 0;

        for (int i = 0; i < alexSpot.Length - 1; i++)
        {
            if (Mathf.Abs(alexContinuePositionX - alexSpot[targetIndex].transform.position.x) <= Mathf.Abs(alexContinuePositionX - alexSpot[i + 1].transform.position.x))
            {
                targetPositionVector = alexSpot[targetIndex].transform.position;
                targetPositionGameObject = alexSpot[targetIndex];
            }
            else
            {
                targetIndex = i + 1;
                targetPositionVector = alexSpot[i + 1].transform.position;
                targetPositionGameObject = alexSpot[i + 1];
            }
        }
        gameCamera.transform.DOMoveX(0f, 0.5f);
        // The sign is negative while the spot is at or left of the target x and positive
        // otherwise, in every pass.
        if (targetPositionGameObject.transform.position.x <= alexContinuePositionX)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, -1f);
        }
        else
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 1f);
        }
        // A pass also ends if the x equals the target exactly; otherwise it runs until the spot is
        // within its threshold.
        while (targetPositionGameObject.transform.position.x != alexContinuePositionX)
        {
            if (Mathf.Abs(targetPositionGameObject.transform.position.x - alexContinuePositionX) <= 20)
            {
                //stop
                GameManager.Instance.PostNotification(EVENT_TYPE.STOP, this);
                break;
            }
            else if (Mathf.Abs(targetPositionGameObject.transform.position.x - alexContinuePositionX) > 20)
            {
                if (targetPositionGameObject.transform.position.x <= alexContinuePositionX)
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, -1f);
                }
                else
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 1f);
                }
            }
            yield return null;
        }
        if (targetPositionGameObject.transform.position.x <= alexContinuePositionX)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, -0.8f);
        }
        else
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 0.8f);
        }
        while (targetPositionGameObject.transform.position.x != alexContinuePositionX)
        {
            if (Mathf.Abs(targetPositionGameObject.transform.position.x - alexContinuePositionX) <= 10)
            {
                //stop
                GameManager.Instance.PostNotification(EVENT_TYPE.STOP, this);
                break;
            }
            else if (Mathf.Abs(targetPositionGameObject.transform.position.x - alexContinuePositionX) > 10)
            {
                if (targetPositionGameObject.transform.position.x <= alexContinuePositionX)
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, -.8f);
                }
                else
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 0.8f);
                }
            }
            yield return null;
        }
        if (targetPositionGameObject.transform.position.x <= alexContinuePositionX)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, -0.5f);
        }
        else
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 0.5f);
        }
        while (targetPositionGameObject.transform.position.x != alexContinuePositionX)
        {
            if (Mathf.Abs(targetPositionGameObject.transform.position.x - alexContinuePositionX) <= 5)
            {
                //stop
                GameManager.Instance.PostNotification(EVENT_TYPE.STOP, this);
                break;
            }
            else if (Mathf.Abs(targetPositionGameObject.transform.position.x - alexContinuePositionX) > 5)
            {
                if (targetPositionGameObject.transform.position.x <= alexContinuePositionX)
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, -0.5f);
                }
                else
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 0.5f);
                }
            }
            yield return null;
        }
        if (targetPositionGameObject.transform.position.x <= alexContinuePositionX)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, -0.2f);
        }
        else
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 0.2f);
        }
        while (targetPositionGameObject.transform.position.x != alexContinuePositionX)
        {
            if (Mathf.Abs(targetPositionGameObject.transform.position.x - alexContinuePositionX) <= 2)
            {
                //stop
                GameManager.Instance.PostNotification(EVENT_TYPE.STOP, this);
                break;
            }
            else if (Mathf.Abs(targetPositionGameObject.transform.position.x - alexContinuePositionX) > 2)
            {
                if (targetPositionGameObject.transform.position.x <= alexContinuePositionX)
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, -0.2f);
                }
                else
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 0.2f);
                }
            }
            yield return null;
        }
        if (targetPositionGameObject.transform.position.x <= alexContinuePositionX)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, -0.1f);
        }
        else
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 0.1f);
        }
        while (targetPositionGameObject.transform.position.x != alexContinuePositionX)
        {
            if (Mathf.Abs(targetPositionGameObject.transform.position.x - alexContinuePositionX) <= 0.2f)
            {
                //stop
                GameManager.Instance.PostNotification(EVENT_TYPE.STOP, this);
                break;
            }
            else if (Mathf.Abs(targetPositionGameObject.transform.position.x - alexContinuePositionX) > 1f)
            {
                if (targetPositionGameObject.transform.position.x <= alexContinuePositionX)
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, -0.1f);
                }
                else
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.JUMP, this, 0.1f);
                }
            }
            yield return null;

        }
        yield return new WaitForSeconds(0.5f);
        GameObject playerPrefab = GameManager.Instance.PopFromPool(-2, GameManager.Instance.objectPoolParent);
        // The player is placed at y 87 above the chosen spot.
        playerPrefab.transform.position = new Vector3(targetPositionGameObject.transform.position.x, 87f, 0);
        playerPrefab.SetActive(true);
        player = playerPrefab;
        playerController = player.GetComponent<PlayerController>();
        playerRigidbody = player.GetComponent<Rigidbody2D>();
        // Infinite runs get no Amy, so the countdown follows after 0.5 s.
        if (GameManager.Instance.isInfinite)
        {
            yield return new WaitForSeconds(0.5f);
            GameManager.Instance.PostNotification(EVENT_TYPE.CONTINUE_COUNTDOWN, this);
            yield break;
        }




        // Outside infinite mode Amy is placed at y 52 above the spot nearest x 180 before the
        // countdown.
        GameObject[] amySpot = GameObject.FindGameObjectsWithTag("ItemSpot");
        Vector3 amyTargetPositionVector = new Vector3();
        GameObject amyTargetPositionGameObject = amySpot[0];
        int amyTargetIndex = 0;

        for (int i = 0; i < amySpot.Length - 1; i++)
        {
            if (Mathf.Abs(amyContinuePositionX - amySpot[amyTargetIndex].transform.position.x) <= Mathf.Abs(amyContinuePositionX - amySpot[i + 1].transform.position.x))
            {
                amyTargetPositionVector = amySpot[amyTargetIndex].transform.position;
                amyTargetPositionGameObject = amySpot[amyTargetIndex];
            }
            else
            {
                amyTargetIndex = i + 1;
                amyTargetPositionVector = amySpot[i + 1].transform.position;
                amyTargetPositionGameObject = amySpot[i + 1];
            }
        }
        GameObject amyPrefab = GameManager.Instance.PopFromPool(-1, GameManager.Instance.objectPoolParent);
        amyPrefab.transform.position = new Vector3(amyTargetPositionGameObject.transform.position.x, 52, 0);
        amyPrefab.SetActive(true);
        amyFrog = amyPrefab;
        amyRigidbody = amyFrog.GetComponent<Rigidbody2D>();

        yield return new WaitForSeconds(0.5f);

        GameManager.Instance.PostNotification(EVENT_TYPE.CONTINUE_COUNTDOWN, this);
    }
    /// <summary>
    /// Called by name through Invoke 0.2 s after START_CONTINUE_PLAY, so renaming it breaks the
    /// continue; it allows FALL handling again and resumes drift and scoring.
    /// </summary>
    public void StartContinuePlay()
    {
        isFall = false;
        readyToContinue = false;
    }
    /// <summary>
    /// A layer with no object yet is skipped; otherwise it is refilled while its last object is
    /// left of x 365.
    /// </summary>
    void AddBackObject(GameObject lastBackObject, int kindOfBackObject)
    {
        if (lastBackObject == null)
        {
            return;
        }
        if (lastBackObject.transform.position.x < 365)
        {
            CreateBackObject(lastBackObject, kindOfBackObject);
        }
    }
    /// <summary>
    /// Runs the landing work one frame after STOP. If the player is still airborne, it checks each
    /// frame for about 50 frames and gives up if the player never lands.
    /// </summary>
    IEnumerator Stop()
    {
        yield return null;
        if (!playerController.isJumping && lastGround != null)
        {
            // GetScore must come before AddGround: it compares lastGround's x with the take-off
            // value, and AddGround replaces lastGround with a piece at another x.
            GetScore();
            AddGround();
            SetItemsInWorld();
            AddBackObject(lastBackground, 1);
            AddBackObject(lastBackObject1, 2);
            AddBackObject(lastBackObject2, 3);
            AddBackObject(lastBackObject3, 4);
            AddBackObject(lastBackObject4, 5);
        }
        else
        {
            int i = 0;
            while (gameObject.activeSelf)
            {
                if (!playerController.isJumping)
                {
                    GetScore();
                    AddGround();
                    SetItemsInWorld();
                    AddBackObject(lastBackground, 1);
                    AddBackObject(lastBackObject1, 2);
                    AddBackObject(lastBackObject2, 3);
                    AddBackObject(lastBackObject3, 4);
                    AddBackObject(lastBackObject4, 5);
                    break;
                }
                i++;
                if (i > 50)
                {
                    yield break;
                }
                yield return null;
            }


        }
    }
    void GetScore()
    {
        if (isBilly || readyToContinue)
        {
            return;
        }
        nowPosX = lastGround.transform.position.x;
        if (playerController.isSafe)
        {
            // Points are the leftward travel of the last piece divided by 6, using integers.
            // Take-off at 420 and landing at 300 give 120 / 6 = 20, and a gap of 125.7 truncates
            // to 125 and also gives 20. Only results of 1 to 99 count, and only after a charged
            // jump.
            int currentScore = (int)(prevPosX - nowPosX) / 6;
            if (currentScore > 0 && currentScore < 100 && isScoreIncreasable)
            {
                score += currentScore;
            }
            GameManager.Instance.PostNotification(EVENT_TYPE.LANDING, this);
        }
        if (score < 0)
        {
            score = 0;
        }
        // Cleared even when no points were added, so a repeated STOP without a new jump adds
        // nothing.
        isScoreIncreasable = false;
        GameManager.Instance.score = score;
        if (!isSuccess)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.GET_SCORE, this);
        }
        // Amy is placed once the score reaches the threshold and the last piece is past x 130.
        if (amyStartingScore <= score)
        {
            if (lastGround.transform.position.x > 130 && !isAmy)
            {
                ShowAmy();
                isAmy = true;
            }
        }
    }
    /// <summary>
    /// Places Amy near the right end of the newest piece and on top of it: a piece at x 300, 200
    /// wide, y -100 and 80 tall gives (392.5, -49.5). Infinite mode never shows her.
    /// </summary>
    void ShowAmy()
    {
        if (GameManager.Instance.isInfinite)
        {
            return;
        }
        GameObject frog = GameManager.Instance.PopFromPool(-1, GameManager.Instance.objectPoolParent);
        Renderer lastGroundRenderer = lastGround.GetComponent<Renderer>();
        float lastGroundSizeX = lastGroundRenderer.bounds.size.x;
        float lastGroundSizeY = lastGroundRenderer.bounds.size.y;
        float amyPosX = lastGround.transform.position.x + lastGroundSizeX / 2 - 7.5f;
        float amyPosY = lastGround.transform.position.y + lastGroundSizeY / 2 + 10.5f;
        frog.transform.position = new Vector3(amyPosX, amyPosY, 0);
        frog.SetActive(true);
        amyFrog = frog;
        amyRigidbody = amyFrog.GetComponent<Rigidbody2D>();
    }
    void Success()
    {
        GameManager.Instance.inputAllowed = false;
        animationScript.StartAnimations();
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        switch (Event_Type)
        {
            // Each STOP runs the landing work, holds grounded drift for 0.16 s and recalculates
            // the drift speed from the current score.
            case EVENT_TYPE.STOP:
                StartCoroutine(Stop());
                StartCoroutine(BillyTimer());
                SetBillySpeed();
                break;
            case EVENT_TYPE.DIE:
                isDead = true;
                break;
            case EVENT_TYPE.SUCCESS:
                if (!isSuccess)
                {
                    Success();
                    isSuccess = true;
                }
                break;
            // Runs once per fall until StartContinuePlay clears isFall; a fall during a Billy
            // sequence or after success is ignored.
            case EVENT_TYPE.FALL:
                if (isFall)
                {
                    return;
                }
                else
                {
                    isFall = true;
                }
                if (isBilly || isSuccess)
                {
                    return;
                }
                // A continue is offered when the roll is at most 1.5, so the value 10 always means
                // game over.
                float continueProbability = 10;

                if (GameManager.Instance.isInfinite && !continueAlready)
                {
                    // Applies on an infinite run's first fall, with a score above 100 and below
                    // the stored hiScore. Within 10% of it the roll is 0 to 2, a 75% chance;
                    // within 20% it is 0 to 3, 50%; within 50% it is 0 to 5, 30%. Example: hiScore
                    // 1000 and score 850 take the 0 to 3 roll.
                    if (GameManager.Instance.score > 100 && GameManager.Instance.score >= ES2.Load<int>("hiScore") * 0.9
                        && GameManager.Instance.score < ES2.Load<int>("hiScore"))
                    {
                        continueProbability = Random.Range(0f, 2f);
                    }
                    else if (GameManager.Instance.score > 100 && GameManager.Instance.score >= ES2.Load<int>("hiScore") * 0.8
                        && GameManager.Instance.score < ES2.Load<int>("hiScore"))
                    {
                        continueProbability = Random.Range(0f, 3f);
                    }
                    else if (GameManager.Instance.score > 100 && GameManager.Instance.score >= ES2.Load<int>("hiScore") * 0.5
                        && GameManager.Instance.score < ES2.Load<int>("hiScore"))
                    {
                        continueProbability = Random.Range(0f, 5f);
                    }
                    else
                    {
                        continueProbability = 10;
                    }
                }
                else if (!GameManager.Instance.isInfinite && !continueAlready
                    && GameManager.Instance.gameLevel >= 3 && isAmyAppeared)
                {
                    continueProbability = Random.Range(0f, 3f);
                }
                else
                {
                    continueProbability = 10;
                }
                if (continueProbability <= 1.5f)
                {
                    // Freezes drift and scoring while the offer is shown.
                    readyToContinue = true;
                    GameManager.Instance.PostNotification(EVENT_TYPE.STOP, this);
                    GameManager.Instance.PostNotification(EVENT_TYPE.CHANCE_TO_CONTINUE, this);
                }
                else
                {
                    GameManager.Instance.PostNotification(EVENT_TYPE.GAME_OVER, this, GameManager.RESULT_STATE.FALL);
                }
                break;
            // Registered in Start; these two cases do nothing here.
            case EVENT_TYPE.BILLY_TO_AMY:
                break;
            case EVENT_TYPE.BILLY_TO_ALEX:
                break;
            case EVENT_TYPE.AMY_RESPAWN:
                //amy respawn
                ShowAmy();
                break;
            case EVENT_TYPE.CONTINUE:
                StartCoroutine(ContinuePlay());
                break;
            case EVENT_TYPE.START_CONTINUE_PLAY:
                // Input comes back at once, while drift, scoring and FALL handling resume 0.2 s
                // later through StartContinuePlay.
                GameManager.Instance.inputAllowed = true;
                Invoke("StartContinuePlay", 0.2f);
                break;
        }
    }
}
