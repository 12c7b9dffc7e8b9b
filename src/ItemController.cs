/*
 * A pooled pickup bobs up and down while active, scrolls left at a speed set by each JUMP event's
 * charge, stops on STOP, and returns itself to the object pool once it passes x -365 or the scene
 * is cleared. On first contact with the Player it sets the shared wing flag, posting GET_WING only
 * if wings were off, then stops bobbing and plays a flash-and-effect sprite sequence before going
 * back to the pool. isActivated is reset in OnEnable and is the one-shot guard shared by the
 * trigger and the bob coroutine.
 */
using System.Collections;
using UnityEngine;

public class ItemController : MonoBehaviour, IListener
{
    public Sprite itemSprite;
    public Sprite flashSprite;
    public Sprite[] effectSprite;

    /// <summary>
    /// Set on first player contact; it blocks repeat pickups and makes MoveAnimation end at its
    /// next check.
    /// </summary>
    private bool isActivated = false;
    /// <summary>
    /// Captured on each enable, since the bob range is measured around this y.
    /// </summary>
    Vector3 startingPos = new Vector3();

    /// <summary>
    /// Key passed to PushToPool; the values -1 and -2 also make OnEvent ignore JUMP and STOP.
    /// </summary>
    public int poolItemNum = 1000;

    void OnEnable()
    {
        isActivated = false;
        // Runs on every pool reuse, so the normal sprite must be restored after the effect frames
        // replaced it, and the bob restarts from the new position.
        gameObject.GetComponent<SpriteRenderer>().sprite = itemSprite;
        startingPos = gameObject.transform.position;
        StartCoroutine(MoveAnimation());
    }
    // Use this for initialization
    void Start()
    {
        // Start runs once per object, so these registrations stay in place while the object sleeps
        // in the pool; the activeSelf checks below keep pooled copies from reacting.
        GameManager.Instance.AddListener(EVENT_TYPE.CLEAR_SCENE, this);
        GameManager.Instance.AddListener(EVENT_TYPE.JUMP, this);
        GameManager.Instance.AddListener(EVENT_TYPE.STOP, this);
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.position.x < -365.0f)
        {
            GoBackToPool();
        }
    }


    private IEnumerator MoveAnimation()
    {
        bool isUp = true;
        // Moves 3.5 units per second and reverses at 0.8 above or 0.7 below startingPos. The
        // bounds are checked after the frame's move, so y can overshoot by one frame's step.
        while (gameObject.activeSelf)
        {
            if (isUp)
            {
                this.gameObject.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + (3.5f * Time.deltaTime), this.transform.position.z);
            }
            else
            {
                this.gameObject.transform.position = new Vector3(this.transform.position.x, this.transform.position.y - (3.5f * Time.deltaTime), this.transform.position.z);
            }
            yield return null;

            if (transform.position.y >= startingPos.y + 0.8f)
            {
                isUp = false;
            }
            else if (transform.position.y <= startingPos.y - 0.7f)
            {
                isUp = true;
            }

            if(isActivated)
            {
                yield break;
            }
        }
    }
    
    public void GoBackToPool()
    {
        // Calls made while the object is inactive, for example CLEAR_SCENE reaching a pooled copy,
        // are ignored here.
        if (gameObject.activeSelf)
        {
            GameManager.Instance.PushToPool(poolItemNum, gameObject, GameManager.Instance.objectPoolParent);
        }
    }

    /// <summary>
    /// Speed grows with charge up to 150 left, as the grounds' does, so items keep their place on
    /// them; with chargePower 0.5 it is -85, and with 1, -160 is capped to -150.
    /// </summary>
    void Scroll(float chargePower)
    {
        float scrollForwardSpeed = -150.0f;
        if (GetComponent<Rigidbody2D>() != null)
        {
            float forwardSpeed = Mathf.Max(scrollForwardSpeed * chargePower - 10.0f, scrollForwardSpeed);
            GetComponent<Rigidbody2D>().velocity = new Vector2(forwardSpeed, 0.0f);
        }
    }

    void Stop()
    {
        if (GetComponent<Rigidbody2D>() != null)
        {
            // Zeroing velocity leaves the item where it is until the next JUMP sets a new speed.
            GetComponent<Rigidbody2D>().velocity = new Vector2(0.0f, 0.0f);
        }
    }

    private IEnumerator EffectAnimation()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
      

        spriteRenderer.sprite = flashSprite;
        yield return new WaitForSeconds(0.12f);

        // The flash shows for 0.12 s. Frames 5, 6 and 7 then hold 0.1, 0.12 and 0.15 s, and all
        // others 0.09 s, so eight frames take 0.12 + 5*0.09 + 0.37 = 0.94 s.
        for (int i = 0; i < effectSprite.Length; i++)
        {
            spriteRenderer.sprite = effectSprite[i];

            if (i == 7)
            {
                
                yield return new WaitForSeconds(0.15f);
            }
            else if(i == 6)
            {
               
                yield return new WaitForSeconds(0.12f);
            }
            else if(i == 5)
            {
               
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
               
                yield return new WaitForSeconds(0.09f);
            }
        }

        yield return null;

        // CLEAR_SCENE may already have pooled the item during the sequence, so the push happens
        // only if it is still active.
        if (gameObject.activeSelf)
        {
            GoBackToPool();
        }
    }

   

    void OnTriggerEnter2D(Collider2D collider)
    {
        // The isActivated check keeps the pickup one-shot while the effect plays on the same
        // collider.
        if (collider.gameObject.CompareTag("Player") && !isActivated) {

            // GET_WING fires only when wings go from off to on; collecting more while wings are
            // active just keeps the flag set.
            if (!GameManager.Instance.isWingActive)
            {
                GameManager.Instance.PostNotification(EVENT_TYPE.GET_WING, this);
            }
            GameManager.Instance.isWingActive = true;

            isActivated = true;
            StartCoroutine(EffectAnimation());

        }
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.CLEAR_SCENE:
                GoBackToPool();
                break;
            case EVENT_TYPE.JUMP:
                if(poolItemNum != -2 && poolItemNum != -1 && gameObject.activeSelf)
                {
                    // JUMP must carry a boxed float charge, because the cast fails otherwise.
                    Scroll((float)Param);
                }
                break;
            case EVENT_TYPE.STOP:
                if (poolItemNum != -2 && poolItemNum != -1 && gameObject.activeSelf)
                {
                    Stop();
                }
                break;
        }
    }
}
