/*
 * Moves a pooled jumping character from ground to ground and poses it for results, driven by
 * GameManager notifications. A STOP or WING_JUMP_STOP notification runs PlayerStop, which halts a
 * scrolling grounded body and calls Jump. Jump picks a landing point and starts HeadDown on its
 * first pass; HeadDown then calls Jump again, which applies the launch impulse from GetVelocity. A
 * JUMP notification passes the player's charge power to Scroll, which pushes the body left, and
 * landing collisions run Stop, which can resume that scroll. The flags isJumping, jumpReady,
 * jumpable, isBilly and gameOver are shared by these paths and the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static GameManager;

public class AmyController : MonoBehaviour, IListener
{
    public List<Sprite> headDefault;
    public List<Sprite> headReverse;
    public List<Sprite> headSad;
    public List<Sprite> headReverseSad;

    /// <summary>
    /// Frame list read by Blink and by the jump code, swapped by the four status methods; each list
    /// needs at least one sprite because index 0 is read directly.
    /// </summary>
    private List<Sprite> headStatusNow;
    public GameObject frogHead;

    public Vector2 frogHeadPos;
    public Vector2 frogHeadReversePos;

    private SpriteRenderer headSpriteRenderer;
    private Rigidbody2D frogRigidbody;

    public Vector3 resultLeftPos;
    public Vector3 resultRightPos;
    public Vector3 resultSidePos;

    /// <summary>
    /// Index 0 is standing, 1 and 2 are the jump frames, 3 is falling and 4 is the reverse pose, so
    /// the list needs at least five entries.
    /// </summary>
    public List<GameObject> bodies;
    private GameObject nowBody;
    public GameObject deadBody;

    /// <summary>
    /// True only in scene build index 1; it gates body swaps and both collision handlers.
    /// </summary>
    private bool isGameMode;

    public bool isJumping;
    /// <summary>
    /// Alternates between the charging pass and the launching pass of Jump.
    /// </summary>
    private bool jumpReady;
    private bool gameOver;

    public GameObject floorCollider;

    GameObject target;
    GameObject player;
    PlayerController playerController;
    Rigidbody2D playerRigidbody;

    public GameObject finger;

    /// <summary>
    /// Set by either BILLY_TO_* notification; it blocks further jumps, the jump animation and the
    /// FALL notification.
    /// </summary>
    private bool isBilly;

    // 플레이어의 점프 파워 체크
    float lastPlayerChargePower;

    /// <summary>
    /// Replaced by DefaultStatus from the game level; JumpBlocker waits on it before jumping is
    /// allowed again.
    /// </summary>
    private WaitForSeconds jumpTerm = new WaitForSeconds(1.2f);

    private bool jumpable = true;

    private WaitForSeconds animationSpeed = new WaitForSeconds(0.1f);

    // 스크롤
    bool isScrolling;
    /// <summary>
    /// The part of the velocity that Scroll added, so PlayerStop can subtract exactly that amount
    /// later.
    /// </summary>
    Vector2 nowScrollVelocity = new Vector2();

    private void Awake()
    {
        frogRigidbody = GetComponent<Rigidbody2D>();
        headSpriteRenderer = frogHead.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Resets per-spawn state, because the object is reused through PrefabController's pool and
    /// re-enabled rather than created again.
    /// </summary>
    private void OnEnable()
    {
        deadBody.SetActive(false);
        frogHead.SetActive(true);
        isJumping = false;
        jumpable = true;
        target = null;
        frogRigidbody.gravityScale = 1;
        floorCollider.SetActive(true);

        // The player lookup is cached, so it runs only until a Player-tagged object has been found
        // once.
        if (player == null)
        {
            player = GameObject.FindWithTag("Player");
            if (player != null)
            {
                playerRigidbody = player.GetComponent<Rigidbody2D>();
                playerController = player.GetComponent<PlayerController>();
            }
        }

        // Scene 0 shows the reverse pose outside game mode, scene 1 plays the game, and any other
        // scene shows the default pose outside game mode.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            isGameMode = false;
            ReverseStatus();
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

        // Unity stops an object's coroutines when it is deactivated, so starting Blink on each
        // enable does not stack loops.
        StartCoroutine(Blink());

        finger.SetActive(false);

        isBilly = false;
        isScrolling = false;

        gameOver = false;
    }

    /// <summary>
    /// The listeners are registered in Start, so they are added once per instance even when the
    /// object is pooled and re-enabled many times.
    /// </summary>
    private void Start()
    {
        GameManager.Instance.AddListener(EVENT_TYPE.JUMP, this);
        GameManager.Instance.AddListener(EVENT_TYPE.STOP, this);
        GameManager.Instance.AddListener(EVENT_TYPE.BILLY_TO_AMY, this);
        GameManager.Instance.AddListener(EVENT_TYPE.BILLY_TO_ALEX, this);
        GameManager.Instance.AddListener(EVENT_TYPE.SET_FROG_RESULT_POS, this);
        GameManager.Instance.AddListener(EVENT_TYPE.WING_JUMP_STOP, this);

        // Repeats the lookup for the case where no Player existed yet when OnEnable ran.
        if (player == null)
        {
            player = GameObject.FindWithTag("Player");
            if (player != null)
            {
                playerRigidbody = player.GetComponent<Rigidbody2D>();
                playerController = player.GetComponent<PlayerController>();
            }
        }

    }

    private void DefaultStatus()
    {
        headStatusNow = headDefault;
        headSpriteRenderer.sprite = headStatusNow[0];
        nowBody = bodies[0];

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

        frogHead.transform.localPosition = frogHeadPos;

        // Level 1 waits 120 s, 2 waits 4 s, 3 waits 2 s and 4 waits 0.4 s; any other level uses
        // 1.9 minus a tenth per level, so level 5 gives 1.4 s and level 0 gives 1.9 s.
        var term = 1.9f;
        if (GameManager.Instance.gameLevel == 1)
        {
            term = 120;
        }
        else if (GameManager.Instance.gameLevel == 2)
        {
            term = 4f;
        }
        else if (GameManager.Instance.gameLevel == 3)
        {
            term = 2f;
        }
        else if (GameManager.Instance.gameLevel == 4)
        {
            term = 0.4f;
        }
        else
        {
            term -= GameManager.Instance.gameLevel * 0.1f;
        }

        // Keeps the wait above zero; for example, level 19 computes 0 and is raised to 0.01 s.
        if (term <= 0.01f)
        {
            term = 0.01f;
        }

        jumpTerm = new WaitForSeconds(term);
        gameOver = false;
    }

    /// <summary>
    /// Unlike DefaultStatus, this leaves jumpTerm and gameOver untouched and uses the separate
    /// reverse head offset.
    /// </summary>
    private void ReverseStatus()
    {
        frogHead.transform.localPosition = frogHeadReversePos;
        headStatusNow = headReverse;
        headSpriteRenderer.sprite = headStatusNow[0];
        nowBody = bodies[4];

        for (int i = 0; i < bodies.Count; i++)
        {
            if (i == 4)
            {
                bodies[i].SetActive(true);
            }
            else
            {
                bodies[i].SetActive(false);
            }
        }


    }

    private void SadStatus()
    {
        headStatusNow = headSad;
        headSpriteRenderer.sprite = headStatusNow[0];
        nowBody = bodies[0];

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

        frogHead.transform.localPosition = frogHeadPos;
    }

    private void ReverseSadStatus()
    {
        headStatusNow = headReverseSad;
        headSpriteRenderer.sprite = headStatusNow[0];
        nowBody = bodies[4];

        for (int i = 0; i < bodies.Count; i++)
        {
            if (i == 4)
            {
                bodies[i].SetActive(true);
            }
            else
            {
                bodies[i].SetActive(false);
            }
        }

        frogHead.transform.localPosition = frogHeadReversePos;
    }

    private void Update()
    {

        // Below y -80, a body past x 125 asks for a respawn and returns to the pool; the early
        // return keeps it from being pooled twice. Otherwise it reports FALL unless the isBilly
        // state is set, and is then pooled.
        if (gameObject.transform.position.y < -80f)
        {
            if (gameObject.transform.position.x > 125)
            {
                GameManager.Instance.PostNotification(EVENT_TYPE.AMY_RESPAWN, this, null);
                GetComponent<PrefabController>().GoBackToPool();
                return;
            }

            if (!isBilly)
            {
                GameManager.Instance.PostNotification(EVENT_TYPE.FALL, this, null);
            }

            if (gameObject.activeSelf)
            {
                gameObject.GetComponent<PrefabController>().GoBackToPool();
            }

        }

        if (isJumping)
        {
            // While airborne, the first downward velocity switches to falling body 3; ChangeBody
            // ignores repeats, so this is cheap every frame.
            if (frogRigidbody.velocity.y < 0)
            {
                ChangeBody(3);
            }
        }

    }

    // 개구리 점프
    private void Jump()
    {
        // 점프를 할 수 없거나 빌리랑 만남 일때
        if (!jumpable || isBilly)
        {
            // Resets the head so that a lowered charge pose from HeadDown does not stay in place.
            frogHead.transform.localPosition = frogHeadPos;
            return;
        }

        // Scans Ground-tagged objects in the order FindGameObjectsWithTag returns them, and stops
        // at the first one that gives an acceptable landing point.
        GameObject[] grounds = GameObject.FindGameObjectsWithTag("Ground");
        GameObject targetCandidate = null;

        // The current position means that no target was found; the check after the loop then
        // cancels the jump.
        Vector3 toChangeTargetPos = transform.position;

        foreach (GameObject ground in grounds)
        {
            // Only grounds less than 330 units ahead (or any behind) are considered.
            float nowPosX = transform.position.x;
            float groundPosX = ground.transform.position.x;

            // Grounds behind the body also pass this test, but the forward check below rejects
            // them.
            if (groundPosX - nowPosX < 330)
            {
                targetCandidate = ground;

                Renderer rend = targetCandidate.GetComponent<Renderer>();
                float targetCandidateSizeX = rend.bounds.size.x;
                float targetCandidateSizeY = rend.bounds.size.y;
                // The landing height is the top of the renderer bounds plus 10.2.
                float targetCandidateY = targetCandidate.transform.position.y + targetCandidateSizeY / 2 + 10.2f;

                // A ground narrower than 33 units is always landed on at its centre.
                if (targetCandidateSizeX < 33)
                {
                    toChangeTargetPos = new Vector3(targetCandidate.transform.position.x, targetCandidateY, 0);
                }
                else
                {
                    // The borders are inset 7.5 units from each edge. For example, a ground
                    // centred at 100 with width 200 gives borders of 7.5 and 192.5.
                    float leftBorderX = targetCandidate.transform.position.x - targetCandidateSizeX / 2 + 7.5f;
                    float rightBorderX = targetCandidate.transform.position.x + targetCandidateSizeX / 2 - 7.5f;

                    float randomPosX = leftBorderX;

                    // On the ground already targeted, if the body is at least 30 left of centre it
                    // lands randomly between centre and right border minus 30 (with centre 100 and
                    // body at 60, that is 100 to 162.5). If it is still 30 short of the right
                    // border it lands on the border; otherwise this ground is skipped.
                    if (targetCandidate.GetComponent<PrefabController>().isObstacle == false && targetCandidate == target)
                    {
                        if (transform.position.x <= targetCandidate.transform.position.x - 30)
                            randomPosX = Random.Range(targetCandidate.transform.position.x, rightBorderX - 30);
                        else if (transform.position.x <= rightBorderX - 30)
                            randomPosX = rightBorderX;
                        else
                            continue;
                    }
                    else if (targetCandidate.GetComponent<PrefabController>().isObstacle == true && targetCandidate == target)
                    {
                        // On an obstacle already targeted, a body left of centre goes 35 past the
                        // centre when the obstacle is at least 300 wide, and to the right border
                        // otherwise; a body at or past the centre skips it.
                        if (transform.position.x < targetCandidate.transform.position.x && targetCandidateSizeX >= 300)
                            randomPosX = targetCandidate.transform.position.x + 35;
                        else if (transform.position.x < targetCandidate.transform.position.x)
                            randomPosX = rightBorderX;
                        else
                            continue;
                    }
                    else if (targetCandidate.GetComponent<PrefabController>().isObstacle == false && targetCandidate != target)
                    {
                        // A new ground that is not an obstacle gives a random point: in its left
                        // half, beyond border plus 32, when it is at least 300 wide, and anywhere
                        // between the borders otherwise, pulled back to the left border if that is
                        // more than 230 ahead. A new obstacle keeps the left border.
                        if (targetCandidateSizeX >= 300)
                            randomPosX = Random.Range(leftBorderX + 32, targetCandidate.transform.position.x);
                        else
                        {
                            randomPosX = Random.Range(leftBorderX, rightBorderX);

                            if (randomPosX - transform.position.x > 230)
                            {
                                randomPosX = leftBorderX;
                            }
                        }
                    }

                    toChangeTargetPos = new Vector3(randomPosX, targetCandidateY, 0);
                }

                // Hops only forward, and only between 31 and 230 units, as a sanity bound on the
                // jump. A rejected point is dropped, so it is not kept when no later ground passes.
                if (transform.position.x > toChangeTargetPos.x || toChangeTargetPos.x - transform.position.x > 230 || toChangeTargetPos.x - transform.position.x < 31)
                {
                    toChangeTargetPos = transform.position;
                    continue;
                }

                // Very short hops of 31 to 32 units are refused when the ground's centre is more
                // than 38 units above the body.
                if (toChangeTargetPos.x - transform.position.x <= 32)
                {
                    if (ground.transform.position.y - transform.position.y > 38)
                    {
                        toChangeTargetPos = transform.position;
                        continue;
                    }
                }


                break;
            }
        }

        // With no acceptable ground the method returns before jumpReady changes, so the next call
        // starts from the charging pass again.
        if (transform.position.x >= toChangeTargetPos.x || toChangeTargetPos.x - transform.position.x < 2)
        {
            return;
        }

        // The launch angle is fixed at 73 degrees, so only the speed varies with distance and
        // height.
        Vector3 result = GetVelocity(this.transform.position, toChangeTargetPos, 73);

        if (isJumping)
        {
            return;
        }

        // The first pass starts HeadDown, which calls Jump again after charging. The second pass
        // searches again, so with a random landing point the target can change between the two
        // passes.
        if (!jumpReady)
        {
            StartCoroutine(HeadDown(toChangeTargetPos));
            jumpReady = true;
            return;
        }
        else if (jumpReady)
        {
            jumpReady = false;
        }

        // Skips the launch while the body already moves faster than 80 on either axis; jumpReady
        // is already cleared, so the next attempt charges again.
        if (Mathf.Abs(frogRigidbody.velocity.x) > 80 | Mathf.Abs(frogRigidbody.velocity.y) > 80)
            return;

        if (isJumping)
            return;

        Vector2 vector = new Vector2(result.x + 1.1f, result.y + 1.5f);
        frogRigidbody.AddForce(vector, ForceMode2D.Impulse);
        isJumping = true;
        frogHead.transform.localPosition = frogHeadPos;

        // After a result or a BILLY_TO_* notification, the impulse is still applied, but the
        // target, the animation and the cooldown are not updated.
        if (gameOver || isBilly)
            return;
        
        // Remembered so that the next search treats this ground as the current one in the cases
        // above.
        target = targetCandidate;
        headSpriteRenderer.sprite = headStatusNow[0];

        StartCoroutine(JumpAnimation());
        StartCoroutine(JumpBlocker());
    }

    /// <summary>
    /// Lowers the head in proportion to the jump distance before launching. chargePower grows by
    /// 2.5 per second toward distance/200, capped at 1, so a jump of 200 or more units charges for
    /// 0.4 s and a 100-unit jump stops at 0.5 after about 0.2 s, with the head up to 3 units lower.
    /// </summary>
    IEnumerator HeadDown(Vector3 targetPosition)
    {

        float flagDistance = 200;

        float nowDistance = Vector3.Distance(this.transform.position, targetPosition);
        float targetPower = Mathf.Min(nowDistance / flagDistance, 1);

        float chargePower = 0;


        while (chargePower < 1)
        {
            chargePower += Time.deltaTime * 2.5f;

            frogHead.transform.localPosition = new Vector2(frogHeadPos.x , frogHeadPos.y - 3f * chargePower);

            if (chargePower >= targetPower)
                break;

            yield return null;
        }

        // jumpReady is already true here, so this call takes the launching pass.
        Jump();
    }

    float GetAngle(Vector3 vStart, Vector3 vEnd)
    {
        Vector3 v = vEnd - vStart;

        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// When this wait ends, jumping stays blocked if a result or a BILLY_TO_* notification arrived
    /// meanwhile. Stop and Jump each start a blocker, and the first one to finish re-enables
    /// jumping.
    /// </summary>
    IEnumerator JumpBlocker()
    {
        jumpable = false;
        yield return jumpTerm;

        if (gameOver || isBilly)
            yield break;

        jumpable = true;
    }

    /// <summary>
    /// Solves projectile motion for a launch at the given angle: v = (1/cos a) * sqrt(0.5 * g * d^2
    /// / (d * tan a + startY - targetY)). With g 9.81, d 100, equal heights and 73 degrees, v is
    /// about 41.9, so x is about 12.2 and y about 40.1.
    /// </summary>
    Vector3 GetVelocity(Vector3 currentPos, Vector3 targetPos, float initialAngle)
    {
        float gravity = Physics2D.gravity.magnitude;

        float angle = initialAngle * Mathf.Deg2Rad;

        Vector3 planarTarget = new Vector3(targetPos.x, 0, targetPos.z);
        Vector3 planarPosition = new Vector3(currentPos.x, 0, currentPos.z);

        float distance = Vector3.Distance(planarTarget, planarPosition);
        float yOffset = currentPos.y - targetPos.y;

        float initialVelocity = (1 / Mathf.Cos(angle)) * Mathf.Sqrt((0.5f * gravity * Mathf.Pow(distance, 2)) / (distance * Mathf.Tan(angle) + yOffset));

        Vector3 velocity = new Vector3(0f, initialVelocity * Mathf.Sin(angle), initialVelocity * Mathf.Cos(angle));

        // The velocity is built in the y-z plane and rotated 90 degrees about the up axis, in the
        // direction of the target's side, which moves the horizontal part onto +x or -x.
        float angleBetweenObjects = Vector3.Angle(Vector3.forward, planarTarget - planarPosition) * (targetPos.x > currentPos.x ? 1 : -1);

        Vector3 finalVelocity = Quaternion.AngleAxis(angleBetweenObjects, Vector3.up) * velocity;

        return finalVelocity;

    }

    // 눈 깜빡이기
    IEnumerator Blink()
    {
        // Waits one frame before the first blink.
        yield return null;

        WaitForSeconds speed = new WaitForSeconds(0.05f);
        WaitForSeconds termOne = new WaitForSeconds(0.5f);
        WaitForSeconds termTwo = new WaitForSeconds(1);
        WaitForSeconds termThree = new WaitForSeconds(2);
        WaitForSeconds termFour = new WaitForSeconds(3);
        WaitForSeconds termFive = new WaitForSeconds(4);
        WaitForSeconds termDefault = new WaitForSeconds(5);

        while (gameObject.activeSelf)
        {

            // Blinks only while grounded and unpaused; otherwise it polls once per frame.
            if (!isJumping && !GameManager.Instance.isPaused)
            {
                // Values 0 to 6 are possible, so values 5 and 6 both fall to the 5-second default.
                var term = Random.Range(0, 7);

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

                // Plays the head frames forward and then back.
                for (int i = 0; i < headStatusNow.Count * 2 - 1; i++)
                {
                    // With 3 frames, i runs 0 to 4 and shows frames 0, 1, 2, 1, 0.
                    if (i < headStatusNow.Count)
                        headSpriteRenderer.sprite = headStatusNow[i];
                    else
                        headSpriteRenderer.sprite = headStatusNow[headStatusNow.Count * 2 - 2 - i];

                    yield return speed;
                }
            }

            // Keeps the outer loop from spinning within one frame while blinking is skipped.
            yield return null;
        }

    }

    /// <summary>
    /// Shows jump body 1, then body 2 after 0.1 s; both swaps are skipped once the isBilly state is
    /// set.
    /// </summary>
    IEnumerator JumpAnimation()
    {
        if (!isBilly)
        {
            ChangeBody(1);
        }

        yield return animationSpeed;

        if (!isBilly)
        {
            ChangeBody(2);
        }

    }

    // 점프 애니메이션
    void ChangeBody(int bodyNum)
    {
        // Acts only in game mode and only when the body changes; it activates the new body before
        // hiding the old one so that one body is always visible.
        if (nowBody != bodies[bodyNum] && isGameMode)
        {
            bodies[bodyNum].SetActive(true);
            nowBody.SetActive(false);
            nowBody = bodies[bodyNum];
        }
    }

    // 개구리 스크롤
    void Scroll(float playerChargePower)
    {
        
        isScrolling = true;

        float maxScrollSpeed = -150; // 게임 난이도를 떨어지지 않도록 -10
        // Speed is -150 times the charge power minus 10, never beyond -150. A charge of 0.5 gives
        // -85, a charge of 0 gives -10, and a charge of 1 gives -160, which is held at -150.
        float scrollSpeed = Mathf.Max(maxScrollSpeed * playerChargePower - 10, maxScrollSpeed);

        Vector2 scrollVelocity = new Vector2(scrollSpeed, 0);


        // On the ground the scroll replaces the velocity; in the air it is added so that the jump
        // arc keeps its vertical part.
        if (!isJumping)
        {
            frogRigidbody.velocity = scrollVelocity;
        }
        else
        {
            frogRigidbody.velocity += scrollVelocity;
        }

        nowScrollVelocity = scrollVelocity;
        // Saved so that Stop can resume scrolling at the same speed after a landing.
        lastPlayerChargePower = playerChargePower;
    }

    /// <summary>
    /// Does nothing unless a scroll is active. A grounded body is halted and starts a jump. In the
    /// air, the scroll part is removed unless the x speed minus that part is above 180; in that
    /// case the scroll flag stays set and a later stop retries.
    /// </summary>
    void PlayerStop()
    {
        if (!isScrolling)
            return;

        if (!isJumping)
        {
            frogRigidbody.velocity = new Vector2(0, 0);
            Jump();
        }
        else
        {
            if (frogRigidbody.velocity.x - nowScrollVelocity.x > 180)
                return;
            else
            {
                frogRigidbody.velocity -= nowScrollVelocity;
                nowScrollVelocity = new Vector2(0, 0);
            }
        }

        isScrolling = false;

    }

    // 개구리가 발판과 충돌
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // In game mode, any contact that is not the Player counts as a landing and runs Stop.
        // Player contact reports HIT_TO_FROG until a result occurs.
        if (isGameMode && !collision.gameObject.CompareTag("Player"))
        {
            Stop();
        }

        else if (isGameMode && collision.gameObject.CompareTag("Player") && !gameOver)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.HIT_TO_FROG, this, null);
        }

        // A Billy contact zeroes velocity and the head offset in any scene; the body swap itself
        // still needs game mode.
        if (collision.gameObject.CompareTag("Billy"))
        {
            frogRigidbody.velocity = new Vector2(0, 0);
            ChangeBody(0);
            frogHead.transform.localPosition = frogHeadPos;
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!isGameMode)
        {
            return;
        }

        if (collision.gameObject.CompareTag("Player"))
        {
            // Success needs the player more than 5 units above, a vertical speed under 10, no
            // earlier result and a grounded body.
            if (player.transform.position.y - this.transform.position.y > 5)
            {
                if (Mathf.Abs(frogRigidbody.velocity.y) < 10)
                {
                    if (!gameOver)
                    {
                        if (!isJumping)
                        {
                            gameOver = true;
                            GameManager.Instance.PostNotification(EVENT_TYPE.SUCCESS, this, null);
                            frogHead.transform.localPosition = frogHeadPos;

                            jumpable = false;
                            isJumping = false;
                            // Freezes the player in place with zero velocity and zero gravity. The
                            // STOP posted next also reaches this object's own OnEvent.
                            playerRigidbody.velocity = new Vector2(0, 0);
                            playerRigidbody.gravityScale = 0;

                            GameManager.Instance.PostNotification(EVENT_TYPE.STOP, this, null);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called on each landing: zeroes velocity, shows body 0, clears isJumping and starts the jump
    /// cooldown; if the player is still mid-jump, the scroll resumes with the last charge power.
    /// </summary>
    void Stop()
    {
        if (frogRigidbody != null)
        {
            frogRigidbody.velocity = new Vector2(0, 0);
            ChangeBody(0);
            isJumping = false;
        }

        StartCoroutine(JumpBlocker());

        if (playerController.isJumping)
        {
            Scroll(lastPlayerChargePower);
        }

    } // stop()의 끝

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        switch (Event_Type)
        {
            // Param must be a boxed float holding the player's charge power.
            case EVENT_TYPE.JUMP:
                if (gameObject.activeSelf)
                {
                    Scroll((float)Param); /// 플레이어 점프 버튼 누를시 개구리 스크롤
                }
                break;

            case EVENT_TYPE.STOP:
                if (gameObject.activeSelf)
                {
                    PlayerStop();
                }
                break;

            // Both BILLY_TO_* notifications are handled even when the object is inactive.
            case EVENT_TYPE.BILLY_TO_AMY:
                isBilly = true;
                frogHead.transform.localPosition = frogHeadPos;
                break;

            case EVENT_TYPE.BILLY_TO_ALEX:
                isBilly = true;
                frogHead.transform.localPosition = frogHeadPos;
                break;

            case EVENT_TYPE.WING_JUMP_STOP:
                if (gameObject.activeSelf)
                {
                    PlayerStop();
                }
                break;

            case EVENT_TYPE.SET_FROG_RESULT_POS:
                // Param must be a boxed int. Result codes place the frog in a pose; INFINITE
                // returns it to the pool.
                frogRigidbody.gravityScale = 0;
                // Every pose except BILLY_TO_ALEX's uses resultRightPos. With gravity already
                // zeroed the body stays where it is placed, and an unmatched code only zeroes
                // gravity.
                if ((int)Param == (int)RESULT_STATE.SUCCESS)
                {
                    ReverseStatus();
                    transform.position = resultRightPos;
                }
                else if ((int)Param == (int)RESULT_STATE.FALL)
                {
                    SadStatus();
                    transform.position = resultRightPos;
                }
                else if ((int)Param == (int)RESULT_STATE.DIE)
                {
                    SadStatus();
                    transform.position = resultRightPos;
                }
                else if ((int)Param == (int)RESULT_STATE.BILLY_TO_AMY)
                {
                    ReverseStatus();
                    transform.position = resultRightPos;
                }
                else if ((int)Param == (int)RESULT_STATE.BILLY_TO_ALEX)
                {
                    ReverseSadStatus();
                    transform.position = resultSidePos;
                }
                else if ((int)Param == (int)RESULT_STATE.INFINITE)
                {
                    GetComponent<PrefabController>().GoBackToPool();
                }
                break;
        }
    }
}
