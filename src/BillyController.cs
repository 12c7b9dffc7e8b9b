/*
 * Poses a second character for results and plays a short sequence on GameManager's BILLY_TO_AMY
 * and BILLY_TO_ALEX notifications. The listeners are added on every enable, followed by the
 * default pose and a blink loop. A BILLY_TO_* notification starts a coroutine that, only in scene
 * build index 1 and once per enable, places the object beside the Amy- or Player-tagged object,
 * posts SHOW_BILLY_LOVING and, after 1.8 s, posts GAME_OVER with the matching result. The public
 * Jump and Landing switch between a light hopping body and a heavy pinned one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameManager;
using UnityEngine.SceneManagement;

public class BillyController : MonoBehaviour, IListener
{
    public List<Sprite> headDefault;
    public List<Sprite> headReverse;
    public List<Sprite> headSad;
    public List<Sprite> headReverseSad;

    private List<Sprite> headStatusNow;
    public GameObject frogHead;

    public Vector2 frogHeadPos;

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

    /// <summary>
    /// Set by the first BILLY_TO_* coroutine that passes its checks, which keeps a second one from
    /// running until the next enable clears it.
    /// </summary>
    private bool isBilly;

    private WaitForSeconds animationSpeed = new WaitForSeconds(0.1f);

    private void Awake()
    {
        frogRigidbody = GetComponent<Rigidbody2D>();
        headSpriteRenderer = frogHead.GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        GameManager.Instance.AddListener(EVENT_TYPE.SET_FROG_RESULT_POS, this);
        GameManager.Instance.AddListener(EVENT_TYPE.BILLY_TO_AMY, this);
        GameManager.Instance.AddListener(EVENT_TYPE.BILLY_TO_ALEX, this);

        frogHead.SetActive(true);
        frogRigidbody.gravityScale = 1;

        // All three scene branches choose the default pose.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            DefaultStatus();
        }
        else if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            DefaultStatus();
        }
        else
        {
            DefaultStatus();
        }

        headSpriteRenderer.sprite = headStatusNow[0];

        StartCoroutine(Blink());

        isBilly = false;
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

    }

    /// <summary>
    /// Only one head offset exists here, so the reverse poses reuse frogHeadPos.
    /// </summary>
    private void ReverseStatus()
    {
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

        frogHead.transform.localPosition = frogHeadPos;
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

        frogHead.transform.localPosition = frogHeadPos;
    }

    // 눈 깜빡이기
    IEnumerator Blink()
    {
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
            // Unlike a jump-aware blink, this one is skipped only while the game is paused.
            if (gameObject.activeSelf && !GameManager.Instance.isPaused)
            {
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

                // Plays the head frames forward and back; with 3 frames it shows 0, 1, 2, 1, 0.
                for (int i = 0; i < headStatusNow.Count * 2 - 1; i++)
                {
                    if (i < headStatusNow.Count)
                        headSpriteRenderer.sprite = headStatusNow[i];
                    else
                        headSpriteRenderer.sprite = headStatusNow[headStatusNow.Count * 2 - 2 - i];

                    yield return speed;
                }
            }

            yield return null;
        }
    }

    // 몸체 애니메이션
    private void ChangeBody(int bodyNum)
    {
        // No game-mode check here, so the body swaps in every scene; the new body is shown before
        // the old one is hidden.
        if (nowBody != bodies[bodyNum])
        {
            bodies[bodyNum].SetActive(true);
            nowBody.SetActive(false);
            nowBody = bodies[bodyNum];
        }
    }

    public void Jump()
    {
        // Restores a light body, undoing Landing, before the impulse is applied.
        frogRigidbody.mass = 1;
        frogRigidbody.gravityScale = 1;
        // The target is always 25 units to the right at the same height.
        Vector3 toChangeTargetPos = new Vector3(this.gameObject.transform.position.x + 25, this.gameObject.transform.position.y, this.gameObject.transform.position.z);

        // With g 9.81 and a 73-degree launch over 25 units, the speed is about 20.9, so x is about
        // 6.1 and y about 20.0.
        Vector3 result = GetVelocity(this.gameObject.transform.position, toChangeTargetPos , 73);

        Vector2 vector = new Vector2(result.x, result.y);

        frogRigidbody.AddForce(vector, ForceMode2D.Impulse);

        StartCoroutine(JumpAnimation());

    }

    /// <summary>
    /// Solves projectile launch speed for the given angle and returns it as an x/y vector pointing
    /// toward the target's side. startY minus targetY enters the denominator, so a higher target
    /// needs more speed.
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

        float angleBetweenObjects = Vector3.Angle(Vector3.forward, planarTarget - planarPosition) * (targetPos.x > currentPos.x ? 1 : -1);

        Vector3 finalVelocity = Quaternion.AngleAxis(angleBetweenObjects, Vector3.up) * velocity;

        return finalVelocity;

    }

    /// <summary>
    /// Shows the standing body and raises mass and gravity to 100, so the body stays down until
    /// Jump restores them.
    /// </summary>
    public void Landing()
    {
        ChangeBody(0);
        frogRigidbody.mass = 100;
        frogRigidbody.gravityScale = 100;
    }

    // 점프 애니메이션
    IEnumerator JumpAnimation()
    {
        ChangeBody(1);

        yield return animationSpeed;

        ChangeBody(2);

        // Waits for the descent to show the falling body.
        StartCoroutine(FallDownAnimation());
    }

    /// <summary>
    /// Polls once per frame and switches to body 3 on the first downward velocity, then ends.
    /// </summary>
    IEnumerator FallDownAnimation()
    {
        while (gameObject.activeSelf)
        {
            yield return null;

            if (frogRigidbody.velocity.y < 0)
            {
                ChangeBody(3);
                yield break;
            }
        }
    }

    IEnumerator BillyToAmy()
    {

        // Runs only in scene 1 and only if no BILLY_TO_* sequence has started since the last
        // enable.
        if (isBilly || SceneManager.GetActiveScene().buildIndex != 1)
        {
            yield break;               
        }

        isBilly = true;

        // Waits one frame before the tag lookup.
        yield return null;
        GameObject amy = GameObject.FindWithTag("Amy");

        // Without an Amy-tagged object the sequence ends with isBilly already set, so a later
        // BILLY_TO_ALEX in the same enable also stops at its guard.
        if(amy == null)
        {
            yield break;
        }

        // Places the object 4 units left of the Amy-tagged object and 6 units above it.
        gameObject.transform.position = new Vector3(amy.transform.position.x - 4, amy.transform.position.y + 6, 0);

        GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_BILLY_LOVING, this, null);

        // The pause before GAME_OVER gives SHOW_BILLY_LOVING 1.8 s on screen.
        yield return new WaitForSeconds(1.8f);

        // 빌리가 에이미에게 닿았을때
        GameManager.Instance.PostNotification(EVENT_TYPE.GAME_OVER, this, GameManager.RESULT_STATE.BILLY_TO_AMY);
    }

    IEnumerator BillyToAlex()
    {
        // Uses the same scene and once-per-enable guard as BillyToAmy, and the same placement and
        // timing, but relative to the Player-tagged object.
        if (isBilly || SceneManager.GetActiveScene().buildIndex != 1)
        {
            yield break;
        }

        isBilly = true;

        yield return null;
        GameObject alex = GameObject.FindWithTag("Player");

        gameObject.transform.position = new Vector3(alex.transform.position.x - 4, alex.transform.position.y + 6, 0);

        GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_BILLY_LOVING, this, null);

        yield return new WaitForSeconds(1.8f);

        // 빌리가 알렉스에게 닿았을때
        GameManager.Instance.PostNotification(EVENT_TYPE.GAME_OVER, this, GameManager.RESULT_STATE.BILLY_TO_ALEX);
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.SET_FROG_RESULT_POS:
                // Zeroed so that each placed pose stays where it is put; an unmatched code changes
                // nothing else.
                frogRigidbody.gravityScale = 0;
                // Result codes give Billy the mirror pose of Amy's for the same code; INFINITE
                // returns it to the pool.
                if ((int)Param == (int)RESULT_STATE.SUCCESS)
                {
                    ReverseSadStatus();
                    transform.position = resultSidePos;
                }
                else if ((int)Param == (int)RESULT_STATE.FALL)
                {
                    ReverseStatus();
                    transform.position = resultSidePos;
                }
                else if ((int)Param == (int)RESULT_STATE.DIE)
                {
                    ReverseStatus();
                    transform.position = resultSidePos;
                }
                else if ((int)Param == (int)RESULT_STATE.BILLY_TO_AMY)
                {
                    DefaultStatus();
                    transform.position = resultLeftPos;
                }
                else if ((int)Param == (int)RESULT_STATE.BILLY_TO_ALEX)
                {
                    DefaultStatus();
                    transform.position = resultLeftPos;
                }
                else if((int)Param == (int)RESULT_STATE.INFINITE)
                {
                    GetComponent<PrefabController>().GoBackToPool();
                }

                break;

            case EVENT_TYPE.BILLY_TO_AMY:
                // StartCoroutine needs an active object, so an inactive one ignores the
                // notification.
                if (gameObject.activeSelf)
                {
                    StartCoroutine(BillyToAmy());
                }
                break;

            case EVENT_TYPE.BILLY_TO_ALEX:
                if (gameObject.activeSelf)
                {
                    StartCoroutine(BillyToAlex());
                }
                break;
        }
    }

}
