/*
 * Builds the main scene on load by taking objects from the GameManager pool by key and placing
 * them at inspector-set positions, then announces GO_MAIN and may request an ad. Awake copies the
 * eight back-object keys and positions into two parallel lists, Start walks those lists, adds both
 * frogs, and starts a coroutine that runs over the next few frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MainSceneController : MonoBehaviour {
    
    [Header("Back Objects")]
    public int background = 0;
    public int backObj1_1 = 1;
    public int backObj1_2 = 2;
    public int backObj2_1 = 4;
    public int backObj2_2 = 4;
    public int backObj2_3 = 5;
    public int backObj3 = 7;
    public int ground = 19;

    [Header("Back Objects Positions")]
    public Vector3 backgroundPos = new Vector3(0f, 0f, 0f);
    public Vector3 backObj1_1Pos = new Vector3(-125.5f, -42.0f, 0f);
    public Vector3 backObj1_2Pos = new Vector3(65.5f, -42.0f, 0f);
    public Vector3 backObj2_1Pos = new Vector3(-107.5f, -5.0f, 0f);
    public Vector3 backObj2_2Pos = new Vector3(-6.5f, -5.0f, 0f);
    public Vector3 backObj2_3Pos = new Vector3(91.5f, -5.0f, 0f);
    public Vector3 backObj3Pos = new Vector3(-0.5f, -5.0f, 0f);
    public Vector3 groundPos = new Vector3(-4.0f, -106.0f, 0f);

    [Header("Frogs")]
    public int alex = -2;
    public int amy = -1;
    [Header("Frogs Positions")]
    public Vector3 alexPos = new Vector3(-88.5f, -32.0f, 0f);
    public Vector3 amyPos = new Vector3(88.5f, -32.0f, 0f);

    /// <summary>
    /// Parallel lists: entry x of the keys pairs with entry x of the positions, so both must be
    /// filled in the same order.
    /// </summary>
    private List<int> sceneObjectsNum = new List<int>();
    private List<Vector3> sceneObjectsPos = new List<Vector3>();

    /// <summary>
    /// Awake runs before Start, so both lists are full when Start loops over them.
    /// </summary>
    void Awake()
    {
        sceneObjectsNum.Add(background);
        sceneObjectsNum.Add(backObj1_1);
        sceneObjectsNum.Add(backObj1_2);
        sceneObjectsNum.Add(backObj2_1);
        sceneObjectsNum.Add(backObj2_2);
        sceneObjectsNum.Add(backObj2_3);
        sceneObjectsNum.Add(backObj3);
        sceneObjectsNum.Add(ground);        
        sceneObjectsPos.Add(backgroundPos);
        sceneObjectsPos.Add(backObj1_1Pos);
        sceneObjectsPos.Add(backObj1_2Pos);
        sceneObjectsPos.Add(backObj2_1Pos);
        sceneObjectsPos.Add(backObj2_2Pos);
        sceneObjectsPos.Add(backObj2_3Pos);
        sceneObjectsPos.Add(backObj3Pos);
        sceneObjectsPos.Add(groundPos);
    }

	void Start ()
    {
        GameManager.Instance.isQuitting = false;
        for (int x = 0; x < sceneObjectsNum.Count; x++)
        {
            CreateSceneObject(x);
        }
        CreateFrog(alex, alexPos);
        CreateFrog(amy, amyPos);

        StartCoroutine(StartGoMain());
	}
	
    /// <summary>
    /// Waits one frame before posting GO_MAIN, then two more before the ad checks. With
    /// prevSceneNum 2 and countForAdInMain 3, only the second check fires, posting SHOW_ADMOB and
    /// resetting the count to 0.
    /// </summary>
    IEnumerator StartGoMain()
    {
        yield return 0;
        GameManager.Instance.PostNotification(EVENT_TYPE.GO_MAIN, this);
        GameManager.Instance.isQuitting = false;

        yield return 0;
        yield return 0;

        // Either ad resets the counter, so one visit posts SHOW_ADMOB at most once.
        if (GameManager.Instance.prevSceneNum == 1)
        {
            GameManager.Instance.countForAdInMain = 0;
            GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_ADMOB, this);
        }

        if (GameManager.Instance.countForAdInMain >= 3)
        {
            GameManager.Instance.countForAdInMain = 0;
            GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_ADMOB, this);
        }
    }

    /// <summary>
    /// The argument is a list index, not a pool key; the key comes from the list. Position is set
    /// before SetActive, so the object is already in place when it becomes active.
    /// </summary>
    void CreateSceneObject(int objNumInList)
    {
        GameObject go = GameManager.Instance.PopFromPool(sceneObjectsNum[objNumInList]);
        go.transform.position = sceneObjectsPos[objNumInList];
        go.SetActive(true);
    }

    /// <summary>
    /// The frog key goes to the pool unchanged, including the negative defaults.
    /// </summary>
    void CreateFrog(int frogNum, Vector3 pos)
    {
        GameObject go = GameManager.Instance.PopFromPool(frogNum);
        go.transform.position = pos;
        go.SetActive(true);
    }
}
