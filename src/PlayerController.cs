/*
 * Runs the frog character for a charge-and-jump game. While headDown is true, Update builds a
 * charge from 0 to 1, lowers the head and shows a gauge. Jump applies an upward impulse and posts
 * a sound tier chosen from that charge. ChangeBody swaps the visible body sprite according to
 * vertical velocity, and the wing sprite follows it. The frog registers with GameManager for wing,
 * stop, death, success and result-screen events and handles them in OnEvent; collisions post STOP,
 * and obstacle triggers start Die. Awake must cache components before OnEnable uses them, and
 * OnEnable resets every per-life flag each time the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class PlayerController : MonoBehaviour, IListener
{

    /// <summary>
    /// Each head list is a blink sequence: Blink plays it forward and then back, and index 0 is the
    /// resting frame shown whenever no blink is running.
    /// </summary>
    public List<Sprite> headDefault;

    public List<Sprite> headReverse;

    public List<Sprite> headSad;

    public List<Sprite> headReverseSad;

    /// <summary>
    /// Holds a reference to one of the four head lists, not a copy, and is chosen by the *Status
    /// methods; Blink, Jump, Success and WingJump read from whichever list it points at.
    /// </summary>
    private List<Sprite> headStatusNow;

    public GameObject frogHead;

    /// <summary>
    /// Die puts deadBody back at this local position after its fall tween, so each death starts
    /// from the same spot.
    /// </summary>
    public Vector3 deadBodyLocalPosition = new Vector3(0, -2f, 0);

    /// <summary>
    /// The head's resting local position; Update lowers the head by 3 * chargePower below it, so at
    /// full charge the head sits 3 units lower.
    /// </summary>
    public Vector2 frogHeadPos;

    private SpriteRenderer headSpriteRenderer;

    private Rigidbody2D frogRigidbody;

    private CircleCollider2D headCircleCol;

    private BoxCollider2D headBoxCol;

    private CapsuleCollider2D headCapsuleCol;

    /// <summary>
    /// SET_FROG_RESULT_POS moves the frog to one of these three positions, depending on the result
    /// state.
    /// </summary>
    public Vector3 resultLeftPos;

    public Vector3 resultRightPos;

    public Vector3 resultSidePos;

    /// <summary>
    /// Needs at least five entries. Index 0 is shown at rest, 1 and then 2 on takeoff, 3 while
    /// falling, and 4 by the reversed statuses; exactly one body is active at a time.
    /// </summary>
    public List<GameObject> bodies;

    /// <summary>
    /// The body that is currently active; ChangeBody compares against it so it does not re-toggle
    /// the body that is already showing.
    /// </summary>
    private GameObject nowBody;

    public GameObject deadBody;

    /// <summary>
    /// Stays within 0 to 1; it grows only while headDown is true and is reset to 0 on every frame
    /// when headDown is false.
    /// </summary>
    public float chargePower = 0f;

    /// <summary>
    /// Jump copies chargePower here, and the copy keeps its value after Update resets chargePower.
    /// </summary>
    public float jumpingPower = 0f;

    public GameObject jumpGauge;

    public GameObject gaugeFill;

    /// <summary>
    /// Public, and never set to true in this class; Update reads it on every frame to decide
    /// whether to charge.
    /// </summary>
    public bool headDown = false;

    public bool isJumping = false;

    /// <summary>
    /// Once true, ChangeBody does nothing and the gauge stays hidden; OnEnable clears it.
    /// </summary>
    private bool isDead = false;

    /// <summary>
    /// True only in the scene with build index 1; ChangeBody swaps bodies only when this is true.
    /// </summary>
    private bool isGameMode = false;

    public GameObject wing;

    private SpriteRenderer wingRenderer;

    /// <summary>
    /// Needs at least five sprites, because indexes 0 through 4 are used by the wing animations.
    /// </summary>
    public Sprite[] wingSprite;

    private int jumpShort;
    private int jumpDefault;
    private int jumpShortLong;
    private int jumpLong;
    private int landing;
    private int dieSound;

    /// <summary>
    /// A cached 0.1 second wait, used between the two takeoff body frames in JumpAnimation.
    /// </summary>
    WaitForSeconds animationSpeed = new WaitForSeconds(0.1f);

    /// <summary>
    /// Set true by a Ground trigger while alive, and set false by Jump, WingJump, Die and Stop when
    /// dead.
    /// </summary>
    public bool isSafe = true;

    /// <summary>
    /// Set by the BILLY_TO_AMY and BILLY_TO_ALEX events. While true, charging, Jump, WingJump and
    /// the fall-out check do nothing, and collisions stop all motion.
    /// </summary>
    private bool isBilly = false;

    /// <summary>
    /// The first collision after each enable is swallowed, so no STOP is posted for it.
    /// </summary>
    private bool isFirstLanding = true;

    /// <summary>
    /// Makes sure an obstacle starts Die only once per life, even when several obstacle triggers
    /// are entered.
    /// </summary>
    private bool deadByObstacle = false;

    private void Awake()
    {
        // Unity runs Awake before OnEnable, so these references already exist when OnEnable resets
        // the rigidbody and the head sprite.
        frogRigidbody = GetComponent<Rigidbody2D>();
        headSpriteRenderer = frogHead.GetComponent<SpriteRenderer>();
        wingRenderer = wing.GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        // Resets all state here rather than in Start, because Start runs once per instance while
        // OnEnable runs on every activation.
        wing.SetActive(false);
        deadBody.SetActive(false);
        frogHead.SetActive(true);
        headDown = false;
        isJumping = false;
        isDead = false;
        deadByObstacle = false;
        frogRigidbody.gravityScale = 1f;
        jumpingPower = 0f;

        // All three branches apply the default status; only the game-mode flag differs, and it is
        // true only for build index 1.
        if(SceneManager.GetActiveScene().buildIndex == 0)
        {
            isGameMode = false;
            DefaultStatus();
        }
        else if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            isGameMode = true;
            DefaultStatus();
        }
        else
        {
            isGameMode = false;
            DefaultStatus();
        }

        headSpriteRenderer.sprite = headStatusNow[0];
        // A fresh Blink is started on every enable, because Unity stops an object's coroutines
        // when the object is deactivated.
        StartCoroutine(Blink());
        isFirstLanding = true;
        // The head normally uses its circle and box colliders; the capsule collider is turned on
        // only by the BILLY events in OnEvent.
        headCircleCol = frogHead.GetComponent<CircleCollider2D>();
        headBoxCol = frogHead.GetComponent<BoxCollider2D>();
        headCapsuleCol = frogHead.GetComponent<CapsuleCollider2D>();
        headCircleCol.enabled = true;
        headBoxCol.enabled = true;
        headCapsuleCol.enabled = false;
        isBilly = false;
        // The frog can move only vertically and never rotates.
        frogRigidbody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Registers once per instance in Start, so re-enabling the object does not add duplicate
        // listeners; OnEvent dispatches every one of these events.
        GameManager.Instance.AddListener(EVENT_TYPE.GET_WING, this);
        GameManager.Instance.AddListener(EVENT_TYPE.STOP, this);
        GameManager.Instance.AddListener(EVENT_TYPE.DIE, this);
        GameManager.Instance.AddListener(EVENT_TYPE.BILLY_TO_AMY, this);
        GameManager.Instance.AddListener(EVENT_TYPE.BILLY_TO_ALEX, this);
        GameManager.Instance.AddListener(EVENT_TYPE.SUCCESS , this);
        GameManager.Instance.AddListener(EVENT_TYPE.SET_FROG_RESULT_POS, this);
    }

    /// <summary>
    /// Shows the default head at frame 0, turns on body 0 and turns off every other body, then puts
    /// the head back at rest. The other *Status methods differ only in which head list and which
    /// body (0 or 4) they use.
    /// </summary>
    void  DefaultStatus()
    {
        headStatusNow = headDefault;
        headSpriteRenderer.sprite = headStatusNow[0];
        nowBody = bodies[0];
        for(int i =0; i < bodies.Count; i++)
        {
            if (i != 0)
            {
                bodies[i].SetActive(false);
            }
            else if(i == 0 )
            {
                bodies[i].SetActive(true);
            }
        }
        frogHead.transform.localPosition = frogHeadPos;
    }

    void ReverseStatus()
    {
        headStatusNow = headReverse;
        headSpriteRenderer.sprite = headStatusNow[0];
        nowBody = bodies[4];
        for (int i = 0; i < bodies.Count; i++)
        {
            if (i != 4)
            {
                bodies[i].SetActive(false);
            }
            else if (i == 4)
            {
                bodies[i].SetActive(true);
            }
        }
        frogHead.transform.localPosition = frogHeadPos;
    }

    void SadStatus()
    {
        headStatusNow = headSad;
        headSpriteRenderer.sprite = headStatusNow[0];
        nowBody = bodies[0];
        for (int i = 0; i < bodies.Count; i++)
        {
            if (i != 0)
            {
                bodies[i].SetActive(false);
            }
            else if (i == 0)
            {
                bodies[i].SetActive(true);
            }
        }
        frogHead.transform.localPosition = frogHeadPos;
    }

    void ReverseSadStatus()
    {
        headStatusNow = headReverseSad;
        headSpriteRenderer.sprite = headStatusNow[0];
        nowBody = bodies[4];
        for (int i = 0; i < bodies.Count; i++)
        {
            if (i != 4)
            {
                bodies[i].SetActive(false);
            }
            else if (i == 4)
            {
                bodies[i].SetActive(true);
            }
        }
        frogHead.transform.localPosition = frogHeadPos;
    }

    // Update is called once per frame
    void Update()
    {
        // Charge rises by 1.55 per second and is capped at 1, so a full charge takes about 0.65 s;
        // at a charge of 0.5 the head is 1.5 units below rest.
        if (headDown && !isBilly)
        {
            chargePower = Mathf.Min(chargePower + Time.deltaTime*1.55f, 1f);
            frogHead.transform.localPosition = new Vector2(frogHeadPos.x, frogHeadPos.y - (3 * chargePower));
            ChargeGauge();
        }
        else
        {
            frogHead.transform.localPosition = frogHeadPos;
            chargePower = 0f;
            jumpGauge.SetActive(false);
        }

        // Falling below y = -80 counts as falling out. The frog shows body 0, posts FALL, and
        // returns itself to the pool only if it is still active.
        if (this.gameObject.transform.position.y < -80f && !isBilly)
        {
            ChangeBody(0);
            GameManager.Instance.PostNotification(EVENT_TYPE.FALL, this, null);
            if (this.gameObject.activeSelf)
            {
                this.gameObject.GetComponent<PrefabController>().GoBackToPool();
            }

        }

        // Because && binds tighter than ||, this reads as (jumping and moving down) or (moving
        // down faster than 90), so a fast fall shows body 3 even when not jumping.
        if (isJumping && frogRigidbody.velocity.y < 0f || frogRigidbody.velocity.y < -90f)
        {
            ChangeBody(3);
        }

        // An exact float comparison, so body 0 returns only when vertical velocity is exactly
        // zero, for example at rest or when gravity is off.
        if(frogRigidbody.velocity.y == 0f)
        {
            ChangeBody(0);
        }
    }

    /// <summary>
    /// The fill's x scale equals chargePower, and its x position is 8 * chargePower - 8.5; for
    /// example, a charge of 0 gives -8.5, 0.5 gives -4.5 and 1 gives -0.5.
    /// </summary>
    void ChargeGauge()
    {
        if (!isBilly && !isDead)
        {
            jumpGauge.SetActive(true);
            gaugeFill.transform.localScale = new Vector2(chargePower, 1f);
            gaugeFill.transform.localPosition = new Vector2((8 * chargePower) - 8.5f, -14);
        }
        else
        {
            jumpGauge.SetActive(false);
        }
    }

    /// <summary>
    /// Waits one frame first. Random.Range(0, 7) returns 0 to 6: values 0 to 4 pause for 0.5, 1, 2,
    /// 3 or 4 s, and 5 or 6 pause for 5 s. While jumping or paused, it only waits one frame and
    /// checks again.
    /// </summary>
    IEnumerator Blink()
    {
        yield return null;
        WaitForSeconds speed = new WaitForSeconds(0.05f);
        WaitForSeconds termOne = new WaitForSeconds(0.5f);
        WaitForSeconds termTwo = new WaitForSeconds(1f);
        WaitForSeconds termThree = new WaitForSeconds(2f);
        WaitForSeconds termFour = new WaitForSeconds(3f);
        WaitForSeconds termFive = new WaitForSeconds(4f);
        WaitForSeconds termDefault = new WaitForSeconds(5f);

        while (gameObject.activeSelf)
        {
            if (!isJumping && !GameManager.Instance.isPaused)
            {
                int term = Random.Range(0, 7);

                switch (term)
                {
                    case 0:
                        yield return termOne;
                        break;
                    case 1:
                        yield return termTwo;
                        break;
                    case 2:
                        yield return termThree;
                        break;
                    case 3:
                        yield return termFour;
                        break;
                    case 4:
                        yield return termFive;
                        break;
                    default:
                        yield return termDefault;
                        break;
                }
                // Ping-pongs through the 2n - 1 frames of a list of n; for example, with n = 3 the
                // order is 0, 1, 2, 1, 0, where i = 3 maps to 6 - 2 - 3 = 1. Each frame lasts 0.05
                // s.
                for (int i = 0; i < headStatusNow.Count * 2 - 1; i++)
                {
                    if (i < headStatusNow.Count)
                    {
                        headSpriteRenderer.sprite = headStatusNow[i];
                    }
                    else
                    {
                        headSpriteRenderer.sprite = headStatusNow[headStatusNow.Count * 2 - 2 - i];
                    }
                    yield return speed;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// The impulse is exactly jumpForce, and chargePower does not scale it here; chargePower only
    /// picks the sound tier. Above 0.82 gives 3, above 0.5 gives 2, above 0.2 gives 1, above 0
    /// gives 0, and a charge of exactly 0 posts no sound. For example, a charge of 0.6 gives tier
    /// 2.
    /// </summary>
    public void Jump(float jumpForce)
    {
        if (!isBilly)
        {
            if (chargePower > 0.82f)
            {
                GameManager.Instance.PostNotification(EVENT_TYPE.JUMP_SOUND, this, 3);
            }
            else if (chargePower > 0.5f)
            {
                GameManager.Instance.PostNotification(EVENT_TYPE.JUMP_SOUND, this, 2);
            }
            else if (chargePower > 0.2f)
            {
                GameManager.Instance.PostNotification(EVENT_TYPE.JUMP_SOUND, this, 1);
            }
            else if (chargePower > 0f)
            {
                GameManager.Instance.PostNotification(EVENT_TYPE.JUMP_SOUND, this, 0);
            }

            Vector2 force = new Vector2(0f, jumpForce);
            frogRigidbody.AddForce(force, ForceMode2D.Impulse);
            isJumping = true;
            isSafe = false;
            jumpingPower = chargePower;
            headSpriteRenderer.sprite = headStatusNow[0];
            StartCoroutine(JumpAnimation());
            
        }
    }

    /// <summary>
    /// Works only in mid-air. Velocity is zeroed first, so the impulse gives the same rise however
    /// fast the frog was falling. isWingActive is cleared so the wing is spent, and RemoveWing then
    /// fades the wing out.
    /// </summary>
    public void WingJump(float jumpForce)
    {
        if (!isBilly && isJumping)
        {
            frogRigidbody.velocity = new Vector2(0f, 0f);
            Vector2 force = new Vector2(0f, jumpForce);
            frogRigidbody.AddForce(force, ForceMode2D.Impulse);
            isJumping = true;
            isSafe = false;
            GameManager.Instance.isWingActive = false;
            headSpriteRenderer.sprite = headStatusNow[0];
            StartCoroutine(JumpAnimation());
            StartCoroutine(WingUsingAnimation());
            StartCoroutine(RemoveWing());
        }
    }

    /// <summary>
    /// Shows body 1 for 0.1 s and then body 2; Update later switches to body 3 once the frog moves
    /// down.
    /// </summary>
    IEnumerator JumpAnimation()
    {
        ChangeBody(1);
        yield return animationSpeed;
        ChangeBody(2);
    }
    /// <summary>
    /// Runs on every STOP event. If the frog is already dead it only clears isSafe. Otherwise it
    /// waits until vertical velocity is between -1 and 0, both included, then shows body 0 and ends
    /// the jump.
    /// </summary>
    IEnumerator Stop()
    {
        if (isDead)
        {
            isSafe = false;
            yield break;
        }
        while(isJumping && !isDead)
        {
            if(frogRigidbody.velocity.y < -1f ||  frogRigidbody.velocity.y > 0f)
            {
                yield return null;
            }
            else
            {
                ChangeBody(0);
                isJumping = false;
                yield return null;
                break;
            }
            // If the frog dies while waiting to land, every body is hidden and the dead body from
            // Die stays the only one visible.
            if (isDead)
            {
                for(int i =0; i < bodies.Count ; i ++)
                {
                    bodies[i].SetActive(false);
                }
                yield break;
            }
        }
    }

    /// <summary>
    /// Does nothing when dead, outside game mode, or when the requested body is already showing.
    /// When the wing is visible, body 0 plays the wing landing animation, body 2 plays the flap
    /// animation, and body 3 sets wing sprite 3.
    /// </summary>
    void ChangeBody(int bodyNum)
    {
        if (isDead)
        {
            return; // 죽어 있는 상태면 return 한다.
        }

        if (nowBody != bodies[bodyNum] && isGameMode)
        {
            bodies[bodyNum].SetActive(true);
            nowBody.SetActive(false);
            nowBody = bodies[bodyNum];

            if (wing.activeSelf)
            {
                if (bodyNum == 0)
                {
                    StartCoroutine(WingLandingAnimation());
                }
                else if (bodyNum == 2)
                {
                    StartCoroutine(WingJumpingAnimation());
                }
                else if (bodyNum == 3)
                {
                    wingRenderer.sprite = wingSprite[3];
                }
            }

        }
    }

    /// <summary>
    /// Shows wing sprite 4 for 0.15 s, then sprite 0, but only if the frog is still at rest with
    /// the wing shown.
    /// </summary>
    IEnumerator WingLandingAnimation()
    {
        wingRenderer.sprite = wingSprite[4];
        yield return new WaitForSeconds(0.15f);
        if (nowBody == bodies[0] && wing.activeSelf)
        {
            wingRenderer.sprite = wingSprite[0];
        }
    }

    /// <summary>
    /// Alternates wing sprites 1 and 2 in 0.15 s and then 0.3 s steps while body 2 is showing and
    /// the wing is still active; it stops at the first check that fails.
    /// </summary>
    IEnumerator WingJumpingAnimation()
    {
        wingRenderer.sprite = wingSprite[1];
        yield return new WaitForSeconds(0.15f);
        if (nowBody == bodies[2] && wing.activeSelf && GameManager.Instance.isWingActive)
        {
            wingRenderer.sprite = wingSprite[2];
        }
        else
        {
            yield break;
        }
        yield return new WaitForSeconds(0.3f);
        if (nowBody == bodies[2] && wing.activeSelf && GameManager.Instance.isWingActive)
        {
            wingRenderer.sprite = wingSprite[1];
        }
        else
        {
            yield break;
        }
        yield return new WaitForSeconds(0.3f);
        if (nowBody == bodies[2] && wing.activeSelf && GameManager.Instance.isWingActive)
        {
            wingRenderer.sprite = wingSprite[2];
        }
    }

    /// <summary>
    /// Cycles wing sprites 2, 3, 2, 1 about every 0.065 s while the frog is jumping with body 1 or
    /// 2 and the wing is shown. Every step checks again, so the loop ends within one step after
    /// landing or after the wing is hidden.
    /// </summary>
    IEnumerator WingUsingAnimation()
    {
        wingRenderer.color = new Color(1f, 1f, 1f, 1f);
        while(isJumping && (nowBody == bodies[1] || nowBody == bodies[2]) && wing.activeSelf)
        {
            if(isJumping && (nowBody == bodies[1] || nowBody == bodies[2]) && wing.activeSelf)
            {
                wingRenderer.sprite = wingSprite[2];
            }
            else
            {
                yield break;
            }
            
            yield return new WaitForSeconds(0.015f);
            if (isJumping && (nowBody == bodies[1] || nowBody == bodies[2]) && wing.activeSelf)
            {
                wingRenderer.sprite = wingSprite[3];
            }
            else
            {
                yield break;
            }
            
            yield return new WaitForSeconds(0.015f);
            if (isJumping && (nowBody == bodies[1] || nowBody == bodies[2]) && wing.activeSelf)
            {
                wingRenderer.sprite = wingSprite[2];
            }
            else
            {
                yield break;
            }
            
            yield return new WaitForSeconds(0.015f);
            if (isJumping && (nowBody == bodies[1] || nowBody == bodies[2]) && wing.activeSelf)
            {
                wingRenderer.sprite = wingSprite[1];
            }
            else
            {
                yield break;
            }
            
            yield return new WaitForSeconds(0.020f);
        }
    }

    /// <summary>
    /// After 0.4 s, flickers the alpha between 0.18 and 1 three times in 0.15 s steps, about 1.3 s
    /// in total, and then hides the wing. It aborts if a new wing makes isWingActive true or if the
    /// wing is already hidden.
    /// </summary>
    IEnumerator RemoveWing()
    {
        yield return new WaitForSeconds(0.4f);

        for(int i = 0; i < 3; i++)
        {
            if (!GameManager.Instance.isWingActive)
            {
                wingRenderer.color = new Color(1f, 1f, 1f, 0.18f);
            }
            else
            {
                yield break;
            }
            
            yield return new WaitForSeconds(0.15f);
            if (!GameManager.Instance.isWingActive)
            {
                wingRenderer.color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                yield break;
            }

            if (!wing.gameObject.activeSelf || GameManager.Instance.isWingActive)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.15f);
            if (!wing.gameObject.activeSelf || GameManager.Instance.isWingActive)
            {
                yield break;
            }
        }

        if (!GameManager.Instance.isWingActive)
        {
            wing.SetActive(false);
        }
    }


    /// <summary>
    /// Does nothing during quit. Every collision except the first one after enabling posts STOP, an
    /// event this component also listens for, and that starts Stop.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (GameManager.Instance.isQuitting)
        {
            return;
        }

        if (!isFirstLanding)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.STOP , this, null);
        }

        if (isFirstLanding)
        {
            isFirstLanding = false;
            return;
        }
        if (isBilly)
        {
            frogRigidbody.velocity = new Vector2(0f, 0f);
        }
    }

    /// <summary>
    /// An Obstacle tag on the collider, or on its parent, kills the frog once. A collider with no
    /// parent returns at the parent-null check, so only parented colliders reach the Ground check.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (GameManager.Instance.isQuitting)
        {
            return;
        }
        if ((collider.transform.gameObject.CompareTag("Obstacle")) && this.gameObject.activeSelf && !deadByObstacle)
        {
            isDead = true;
            StartCoroutine(Die());
            deadByObstacle = true;
        }
        else if(collider.transform.parent == null)
        {
            return;
        }
        else if ((collider.transform.parent.gameObject.CompareTag("Obstacle")) && this.gameObject.activeSelf && !deadByObstacle)
        {
            isDead = true;
            StartCoroutine(Die());
            deadByObstacle = true;
        }
        else if (collider.transform.gameObject.CompareTag("Ground") && this.gameObject.activeSelf ||
            (collider.transform.parent.gameObject.CompareTag("Ground") && this.gameObject.activeSelf))
        {
            // Touching the ground marks the frog safe only while it is alive, so a death on the
            // same frame stays unsafe.
            if (!isDead) {
                isSafe = true;
            }
        }
    }



    /// <summary>
    /// Posts DIE, waits one frame, then posts STOP and blocks input. It swaps to the dead body and
    /// freezes physics, then tweens down 3.5 over 0.08 s, up 22 over 0.2 s and down 120 over 0.65
    /// s. It then resets the dead body and, unless isBilly is true, posts GAME_OVER with DIE.
    /// </summary>
    IEnumerator Die()
    {
        wing.SetActive(false);
        isSafe = false;
        GameManager.Instance.PostNotification(EVENT_TYPE.DIE, this, null);
        isDead = true;
        yield return null;
        GameManager.Instance.PostNotification(EVENT_TYPE.STOP, this, null);
        GameManager.Instance.inputAllowed = false;
        deadBody.SetActive(true);
        for(int i =0; i < bodies.Count; i++)
        {
            bodies[i].SetActive(false);
        }
        frogHead.SetActive(false);
        frogRigidbody.velocity = new Vector2(0f, 0f);
        frogRigidbody.gravityScale = 0f;
        transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
        yield return null;
        // DOBlendableMoveBy moves relative to the current position, and each wait matches its
        // tween's duration, so each move starts after the previous one has finished.
        deadBody.transform.DOBlendableMoveBy(new Vector3(0f, -3.5f, 0f), 0.08f);
        yield return new WaitForSeconds(0.08f);
        deadBody.transform.DOBlendableMoveBy(new Vector3(0f, 22f, 0f), 0.2f).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds(0.2f);
        deadBody.transform.DOBlendableMoveBy(new Vector3(0f, -120f, 0f), 0.65f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.65f);
        deadBody.SetActive(false);
        deadBody.transform.localPosition = deadBodyLocalPosition;
        if (!isBilly)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.GAME_OVER , this, GameManager.RESULT_STATE.DIE);
        }
    }

    /// <summary>
    /// Shows the resting head and body 0, hides the dead body, stops charging and halts all motion,
    /// but leaves gravity and the flags unchanged.
    /// </summary>
    void Success()
    {
        headSpriteRenderer.sprite = headStatusNow[0];
        for (int i = 0; i < bodies.Count; i++)
        {
            if (i == 0)
            {
                bodies[i].SetActive(true);
            }
            else
            {
                bodies[i].SetActive(false);
            }
        }
        deadBody.SetActive(false);
        headDown = false;
        frogRigidbody.velocity = new Vector2(0f, 0f);
    }

    /// <summary>
    /// Shows the wing and flickers its alpha from 0.18 to 1 four times in 0.15 s steps, ending at
    /// full alpha. It stops early if the wing is hidden or isWingActive is false, and it hides the
    /// wing if the frog dies.
    /// </summary>
    IEnumerator GetWing()
    {
        wing.SetActive(true);
        for (int i = 0; i < 4; i++)
        {
            if (isDead)
            {
                Debug.Log("wing disabled");
                wing.SetActive(false);
                yield break;
            }
            wingRenderer.color = new Color(1f, 1f, 1f, 0.18f);
            yield return new WaitForSeconds(0.15f);
            if (GameManager.Instance.isWingActive)
            {
                wingRenderer.color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                yield break;
            }
            if (!wing.gameObject.activeSelf || !GameManager.Instance.isWingActive)
            {
                yield break;
            }
            if (isDead)
            {
                wing.SetActive(false);
                yield break;
            }
            yield return new WaitForSeconds(0.15f);
            if (!wing.gameObject.activeSelf || !GameManager.Instance.isWingActive)
            {
                yield break;
            }
            if (isDead)
            {
                wing.SetActive(false);
                yield break;
            }
        }
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.GET_WING:
                StartCoroutine(GetWing());
                break;
            case EVENT_TYPE.STOP:
                if(this.gameObject.activeSelf)
                    StartCoroutine(Stop());
                break;
            case EVENT_TYPE.SUCCESS:
                Success();
                break;
            // Both BILLY events do the same thing here: they switch the head to its capsule
            // collider and set isBilly, which disables charging and jumping until the next enable.
            case EVENT_TYPE.BILLY_TO_AMY:
                isBilly = true;
                headCircleCol.enabled = false;
                headBoxCol.enabled = false;
                headCapsuleCol.enabled = true;
                break;
            case EVENT_TYPE.BILLY_TO_ALEX:
                isBilly = true;
                headCircleCol.enabled = false;
                headBoxCol.enabled = false;
                headCapsuleCol.enabled = true;
                break;
            case EVENT_TYPE.SET_FROG_RESULT_POS:
                // Gravity is turned off first, so the frog stays at whatever result position is
                // set below.
                frogRigidbody.gravityScale = 0f;
                // Param must be a boxed int. SUCCESS is happy at left, FALL and DIE are sad at
                // left, BILLY_TO_ALEX is reversed at right, BILLY_TO_AMY is reversed sad at the
                // side, and INFINITE returns the frog to the pool. Other values only turn off
                // gravity.
                if ((int)Param == (int)GameManager.RESULT_STATE.SUCCESS)
                {
                    DefaultStatus();
                    transform.position = resultLeftPos;
                    
                }
                else if ((int)Param == (int)GameManager.RESULT_STATE.FALL)
                {
                    SadStatus();
                    transform.position = resultLeftPos;
                }
                else if ((int)Param == (int)GameManager.RESULT_STATE.DIE)
                {
                    SadStatus();
                    transform.position = resultLeftPos;
                }
                else if ((int)Param == (int)GameManager.RESULT_STATE.BILLY_TO_AMY)
                {
                    ReverseSadStatus();
                    transform.position = resultSidePos;
                }
                else if ((int)Param == (int)GameManager.RESULT_STATE.BILLY_TO_ALEX)
                {
                    ReverseStatus();
                    transform.position = resultRightPos;
                }
                else if ((int)Param == (int)GameManager.RESULT_STATE.INFINITE)
                {
                    // In the INFINITE case the frog is not moved; it only returns to the pool.
                    this.GetComponent<PrefabController>().GoBackToPool();
                }

                break;
        }
    }
}
