/*
 * Drives a pooled prefab that scrolls left across the level and may carry child obstacles. Each
 * time it is enabled, it checks the scene. In build index 1, a Ground-tagged object rolls which of
 * its obstacles to show, with odds taken from the game level. In any other scene, its obstacles
 * are hidden. Start registers it with GameManager. JUMP then sets a leftward Rigidbody2D velocity
 * chosen by tag, STOP zeroes that velocity, and CLEAR_SCENE returns the object to the pool. Update
 * also returns it to the pool once it has moved far enough left. OnEnable runs on every reuse from
 * the pool, while registration happens only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DG.Tweening;

public class PrefabController : MonoBehaviour, IListener
{
    /// <summary>
    /// isObstacle is rewritten by every SetObstacles call. It ends true only when at least one
    /// obstacle is active, or when the per-tile roll succeeded.
    /// </summary>
    public bool isInfiniteGround, isObstacle;
    /// <summary>
    /// The values -2 and -1 make OnEvent ignore JUMP and STOP, so such objects never get a velocity
    /// from this script.
    /// </summary>
    public int poolItemNum = -2;
    public List<GameObject> obstacles = new List<GameObject>();

    void OnEnable()
    {
        // In build index 1, only Ground-tagged objects roll obstacles. Objects with other tags
        // keep their obstacles' current active states.
        if(SceneManager.GetActiveScene().buildIndex != 1 && obstacles.Count > 0)
        {
            for(int i = 0; i < obstacles.Count; i++)
            {
                obstacles[i].SetActive(false);
            }
        }
        else if(SceneManager.GetActiveScene().buildIndex == 1 && gameObject.CompareTag("Ground") && obstacles.Count > 0)
        {
            SetObstacles();
        }
    }

    void Start()
    {
        GameManager.Instance.AddListener(EVENT_TYPE.CLEAR_SCENE, this);
        GameManager.Instance.AddListener(EVENT_TYPE.JUMP, this);
        GameManager.Instance.AddListener(EVENT_TYPE.STOP, this);
    }  

    void SetObstacles()
    {
        isObstacle = false;

        // possibility is a percent chance. Levels 1 to 5 give 0. Level 10 gives 32. From level 50
        // the value is capped at 72. Infinite mode replaces all of this with 73.
        float possibility = GameManager.Instance.gameLevel+22;

        if (GameManager.Instance.gameLevel <= 5)
        {
            possibility = 0;
        }
        else if(possibility > 72)
        {
            possibility = 72;
        }
        if (GameManager.Instance.isInfinite)
        {
            possibility = 73f;
        }

        // Integer division groups levels into blocks of five. Block 3, then every sixth block
        // after it, gets +21. For example, level 12 gives ((11/5)+1) = 3, and 3 % 6 = 3, so the
        // chance is 34 + 21 = 55. Level 41 gives block 9, which also matches.
        if ((((GameManager.Instance.gameLevel - 1) / 5) + 1) % 6 == 3)
        {
            possibility += 21;
        }


        //make obstacle possibility
        float rand = Random.Range(0.1f, 100);
        // The float Random.Range includes both ends, 0.1 and 100. So a possibility of 0 never
        // succeeds, and 100 or more always does. The two branches together just set isObstacle to
        // rand <= possibility.
        if (rand <= possibility)
        {
            isObstacle = true;
        }
        else if(rand > possibility)
        {
            isObstacle = false;
        }

        //infinite ground tile
        if (isInfiniteGround)
        {
            // An infinite tile below and left of these coordinates gets no obstacles at all,
            // whatever the roll above said.
            if(transform.position.x < -239f)
            {
                if(transform.position.y < -105f)
                {
                    for(int i = 0; i < obstacles.Count; i++)
                    {
                        obstacles[i].SetActive(false);
                        isObstacle = false;
                    }
                    return;
                }
            }
        }

        //make object
        if (isInfiniteGround)
        {
            // The int Random.Range excludes its upper bound, so rand2 runs from 1 to 100. This
            // gives a flat 9% chance of an empty infinite tile.
            int rand2 = Random.Range(1, 101);
            if (rand2 <= 9)
            {
                for(int i = 0; i < obstacles.Count; i++)
                {
                    obstacles[i].SetActive(false);
                    isObstacle = false;
                }
                return;
            }
            else{

                // Each obstacle is then rolled on its own against possibility, plus 10 beyond
                // level 30 or in infinite mode. The tile-level roll from earlier no longer decides
                // anything here.
                if(GameManager.Instance.gameLevel > 30 || GameManager.Instance.isInfinite)
                {
                    possibility += 10;
                }

                for (int i = 0; i < obstacles.Count; i++)
                {
                    float rand3 = Random.Range(0.1f, 100);
                    if(rand3 <= possibility)
                    {
                        obstacles[i].SetActive(true);
                    }
                    else if(rand3 > possibility)
                    {
                        obstacles[i].SetActive(false);
                    }
                }

                isObstacle = true;

                // isObstacle stays true as soon as an active obstacle is found. It turns false
                // only when the scan reaches the last index with every obstacle inactive.
                for (int i = 0; i < obstacles.Count; i++)
                {
                    if (obstacles[i].activeSelf)
                    {
                        break;
                    }
                    else
                    {
                        if (i == obstacles.Count - 1)
                            isObstacle = false;
                    }
                }
            }

        }
        else
        {
            // A single obstacle shows 85% of the time. With two or more, the first and last show
            // 80% each and each middle one shows 26%. So a tile that passed the roll can still end
            // up with nothing active.
            if(isObstacle)
            {
                for (int i = 0; i < obstacles.Count; i++)
                {
                    if(obstacles.Count == 1)
                    {
                        int rand4 = Random.Range(1, 101);
                        if (rand4 <= 85)
                        {
                            obstacles[0].SetActive(true);
                        }
                        else
                        {
                            obstacles[0].SetActive(false);
                        }
                        break;
                    }

                    if (i == 0)
                    {
                        int rand4 = Random.Range(1, 101);
                        if (rand4 <= 80)
                        {
                            obstacles[i].SetActive(true);
                        }
                        else
                        {
                            obstacles[i].SetActive(false);
                        }
                    }
                    else if(i+1 == obstacles.Count)
                    {
                        int rand4 = Random.Range(1, 101);

                        if(rand4 <= 80)
                        {
                            obstacles[i].SetActive(true);
                        }
                        else
                        {
                            obstacles[i].SetActive(false);
                        }
                        break;
                    }
                    else
                    {
                        int rand4 = Random.Range(1, 101);
                        if (rand4 <= 26)
                        {
                            obstacles[i].SetActive(true);
                        }
                        else
                        {
                            obstacles[i].SetActive(false);
                        }
                    }
                }

                
            }
            else
            {
                for (int i = 0; i < obstacles.Count; i++)
                {
                    obstacles[i].SetActive(false);
                }
            }

            // This recheck clears isObstacle when the random picks above left every obstacle
            // hidden.
            for (int i = 0; i < obstacles.Count; i++)
            {
                if (obstacles[i].activeSelf)
                {
                    break;
                }
                else
                {
                    if (i == obstacles.Count - 1)
                        isObstacle = false;
                }
            }

        }
    }

    void Update()
    {
        // Objects are recycled only after passing x = -365, which is further left than the -239
        // used for infinite tiles.
        if (gameObject.transform.position.x < -365f)
        {
            GoBackToPool();
        }
    }

    public void GoBackToPool()
    {
        // Skips objects that are already inactive, so a CLEAR_SCENE event does not push a pooled
        // object a second time.
        if (gameObject.activeSelf)
        {
            GameManager.Instance.PushToPool(poolItemNum, gameObject, GameManager.Instance.objectPoolParent);
        }
    }

    void Scroll(float chargePower)
    {
        // Each tag gets its own speed: Background is slowest, then BackObject4 up to BackObject1.
        // Any other tag uses the full -150.
        float speed = -150f;

        if (gameObject.tag == "Background")
        {
            speed = -32f;
        }
        else if (gameObject.tag == "BackObject4")
        {
            speed = -40f;
        }
        else if (gameObject.tag == "BackObject3")
        {
            speed = -49f;
        }
        else if (gameObject.tag == "BackObject2")
        {
            speed = -67f;
        }
        else if (gameObject.tag == "BackObject1")
        {
            speed = -88f;
        }
        else
        {
            speed = -150f;
        }

        if (GetComponent<Rigidbody2D>() != null)
        {
            // Both values are negative, so Max picks the slower one. The velocity is
            // speed*chargePower - 10, but never faster than speed. For speed -150: chargePower 0.5
            // gives -85, and chargePower 1 or more gives -150.
            var speedWithPenalty = Mathf.Max((speed * chargePower) - 10, speed);
            GetComponent<Rigidbody2D>().velocity = new Vector2(speedWithPenalty, 0);
        }
    }
    
    void Stop()
    {
        if (GetComponent<Rigidbody2D>() != null)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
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
                // Param must be a boxed float, because the cast to float unboxes it directly.
                if (poolItemNum != -2 && poolItemNum != -1 && gameObject.activeSelf)
                {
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
