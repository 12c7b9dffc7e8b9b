/*
 * Builds the result screen when the scene starts: pulls background pieces and three frogs from the
 * manager's pools, places them, then shows labels and broadcasts events according to
 * GameManager.result. Awake pairs each background pool number with its position in two
 * index-aligned lists and hides every label, so Start only has to turn on the ones for the current
 * outcome. Start also saves an infinite-mode high score, re-enables input and fires an ad event
 * once countForAd reaches 5.
 */
using System.Collections.Generic;
using UnityEngine;

// 게임 오버씬 컨트롤러
// 게임 승패 결과에 따라 배경 화면 조정
public class GameOverSceneController : MonoBehaviour
{
    #region pooledObjectName
    // 리스트에 맞춰서 넘버링하기
    // 빈칸(배경)
    [Header("Back Objects")]
    public int background = 0;

    /// <summary>
    /// These numbers are matched against poolItemNum in GameManager.objectPool, not used as list
    /// indices.
    /// </summary>
    public int backObj1_1 = 1;
    public int backObj1_2 = 2;

    public int backObj2_1 = 4;
    public int backObj2_2 = 4;
    public int backObj2_3 = 5;

    public int backObj3 = 7;

    public int ground = 19;
    #endregion

    #region objectPos

    [Header("Back Objects Positions")]
    public Vector3 backgroundPos = new Vector3(0, 0, 0);

    public Vector3 backObj1_1Pos = new Vector3(-125.5f, -42, 0);
    public Vector3 backObj1_2Pos = new Vector3(65.5f, -42, 0);

    public Vector3 backObj2_1Pos = new Vector3(-107.5f, -5, 0);
    public Vector3 backObj2_2Pos = new Vector3(-6.5f, -5, 0);
    public Vector3 backObj2_3Pos = new Vector3(91.5f, -5, 0);

    public Vector3 backObj3Pos = new Vector3(-0.5f, -5, 0);

    public Vector3 groundPos = new Vector3(-4f, -106f, 0);

    List<int> sceneObjectsNum = new List<int>();
    List<Vector3> sceneObjectsPos = new List<Vector3>();
    #endregion

    #region Frogs
    /// <summary>
    /// Frog pool numbers are negative, which GetPoolItem accepts as long as a pool entry carries
    /// the same poolItemNum.
    /// </summary>
    [Header("Frogs")]
    public int alex = -2;
    public int amy = -1;
    public int billy = -3;

    [Header("Frogs Positions")]
    public Vector3 alexPos = new Vector3(-88.5f, -32, 0);
    public Vector3 amyPos = new Vector3(88.5f, -32, 0);
    /// <summary>
    /// Billy's spawn position; left at the zero vector unless set in the inspector.
    /// </summary>
    public Vector3 sidePos;

    #endregion

    #region TextObjects

    public GameObject labelSuccess;
    public GameObject labelFailed;
    public GameObject labelGameOver;
    public GameObject labelAnotherLove;
    public GameObject infiniteModeText;
    public GameObject heartMini;
    public GameObject threeDots;
    #endregion

    private void Awake()
    {
        // 리스트에 추가해서 한꺼번에 처리할 수 있도록 설정
        #region objectAddToList
        sceneObjectsNum.Add(background);
        // Order matters: entry i here must line up with entry i in sceneObjectsPos, eight of each.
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

        #endregion

        // 모두 비활성화
        labelSuccess.SetActive(false);
        labelFailed.SetActive(false);
        labelGameOver.SetActive(false);
        labelAnotherLove.SetActive(false);
        infiniteModeText.SetActive(false);
        heartMini.SetActive(false);
        threeDots.SetActive(false);
    }

    void Start()
    {
        #region Draw Scene
        #region object process

        #region backObject
        // Runs in Start so the lists filled in Awake are complete.
        for (int i = 0; i < sceneObjectsNum.Count; i++)
        {
            CreateSceneObject(i);
        }
        #endregion

        #region Frogs
        // create frogs
        CreateFrog(alex, alexPos);
        CreateFrog(amy, amyPos);
        CreateFrog(billy, sidePos);
        #endregion
        #endregion
        #endregion

        // 결과씬에 맞추어서 이벤트 날리기!
        GameManager.Instance.PostNotification(EVENT_TYPE.GO_RESULT, this);

        // Listeners of GO_RESULT have already run by here, before any outcome-specific event.
        if (GameManager.Instance.result == (int)GameManager.RESULT_STATE.SUCCESS)
        {
            // 성공
            labelSuccess.SetActive(true);
            heartMini.SetActive(true);

            // SAVE new level when SUCCESS, and when the user are not playing the tutorial.
            if (GameManager.Instance.userLevel == GameManager.Instance.gameLevel)
            {
                // The boolean parameter is true when the played level equals the saved user level
                // and false otherwise.
                GameManager.Instance.PostNotification(EVENT_TYPE.RESULT_SUCCESS, this, true);
            }
            else
            {
                // Clear tutorial
                GameManager.Instance.PostNotification(EVENT_TYPE.RESULT_SUCCESS, this, false);
            }
        }
        else if (GameManager.Instance.result == (int)GameManager.RESULT_STATE.FALL)
        {
            // 실폐. 단, 마지막 레벨은 결과 도출 기전이 다름
            labelFailed.SetActive(true);
            threeDots.SetActive(true);
            GameManager.Instance.PostNotification(EVENT_TYPE.RESULT_FALL, this);
        }
        else if (GameManager.Instance.result == (int)GameManager.RESULT_STATE.DIE)
        {
            // 실폐. 단 마지막 레벨은 결과 도출 기전이 다름
            labelFailed.SetActive(true);
            threeDots.SetActive(true);
            // Same labels as FALL; only the event differs, so listeners can react to the cause.
            GameManager.Instance.PostNotification(EVENT_TYPE.RESULT_DIE, this);
        }
        else if (GameManager.Instance.result == (int)GameManager.RESULT_STATE.BILLY_TO_AMY)
        {
            // 실패, 단 마지막 레벨일 때만, 되돌리기 실패 버튼 누른 경우
            labelAnotherLove.SetActive(true);
            heartMini.SetActive(true);
            GameManager.Instance.PostNotification(EVENT_TYPE.RESULT_BILLY, this);
        }
        else if (GameManager.Instance.result == (int)GameManager.RESULT_STATE.BILLY_TO_ALEX)
        {
            // 실패. 단 마지막 레벨일 때만, 되돌리기 실패 + 되돌리기 버튼 한번더 누른 경우
            labelAnotherLove.SetActive(true);
            heartMini.SetActive(true);
            // BILLY_TO_AMY and BILLY_TO_ALEX share labels and the RESULT_BILLY event; listeners
            // see the difference through GameManager.result, which SET_FROG_RESULT_POS also
            // carries.
            GameManager.Instance.PostNotification(EVENT_TYPE.RESULT_BILLY, this);
        }
        else if (GameManager.Instance.result == (int)GameManager.RESULT_STATE.INFINITE)
        {
            // 무한 모드
            //스코어 / 하이스코어 비교 후 저장
            if (GameManager.Instance.score >= GameManager.Instance.HiScore && GameManager.Instance.prevSceneNum == 1)
            {
                // A tie also saves. The raw score is written, then reloaded through the HiScore
                // setter, so a score of 10500 is stored as 10500 on disk but held as 9999 in
                // memory.
                ES2.Save(GameManager.Instance.score, "hiScore");
                GameManager.Instance.HiScore = ES2.Load<int>("hiScore");
            }

            //업적, 리더보드 기록 갱신
            if(GameManager.Instance.prevSceneNum == 1)
                 GameManager.Instance.PostNotification(EVENT_TYPE.REPORT_SCORE, this);
            // Posted whatever the previous scene was, unlike the save and score report above.
            GameManager.Instance.PostNotification(EVENT_TYPE.RESULT_INFINITE, this);

            labelGameOver.SetActive(true);
            infiniteModeText.SetActive(true);
        }

        // side frog pos set
        GameManager.Instance.PostNotification(EVENT_TYPE.SET_FROG_RESULT_POS, this, GameManager.Instance.result);

        // Input is allowed again only after every result event above has been handled, since
        // PostNotification calls listeners synchronously.
        GameManager.Instance.inputAllowed = true;

        GameManager.Instance.isQuitting = false;
        
        // admob 같은 광고 fire
        if(GameManager.Instance.countForAd >= 5)
        {
            // Cleared before SHOW_ADMOB is posted; this class only resets the counter and never
            // increments it.
            GameManager.Instance.countForAd = 0;
            GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_ADMOB, this);
        }
    }

    void CreateSceneObject(int objNumInList)
    {
        // Assumes each pool number exists: PopFromPool returns null for an unknown number, and the
        // next line dereferences the result.
        GameObject o = GameManager.Instance.PopFromPool(sceneObjectsNum[objNumInList]);
        o.transform.position = sceneObjectsPos[objNumInList];
        o.SetActive(true);
    }

    void CreateFrog(int frogNum, Vector3 pos)
    {
        // Same pool lookup as CreateSceneObject, but with an explicit position instead of the
        // paired list.
        GameObject o = GameManager.Instance.PopFromPool(frogNum);
        o.transform.position = pos;
        o.SetActive(true);
    }
}
