/*
 * Persistent singleton that holds the game's shared state, loads saved settings and progress,
 * dispatches events to registered listeners, and lends out pooled objects. The first instance
 * survives scene loads and destroys any later copy before it can load data. Other components
 * register IListener callbacks per EVENT_TYPE with AddListener, and PostNotification calls them
 * synchronously; destroyed listeners are pruned after each scene load. Pool requests are routed by
 * number to the matching PooledObject entry in objectPool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// 게임 메니저
public class GameManager : MonoBehaviour
{
    #region singleton
    /// <summary>
    /// Instance returns null until the first GameManager's Awake has run.
    /// </summary>
    static GameManager instance = null;

    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // A second manager is destroyed at once and returns before touching pools or saved data,
        // so the original keeps its state.
        if (instance)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        instance = this;

        // Keeps the manager, its listeners and its pools alive across scene changes.
        DontDestroyOnLoad(this.gameObject);

        // Pools are initialized here with objectPoolParent, once per persistent manager.
        for (int i = 0; i < objectPool.Count; i++)
        {
            objectPool[i].Initialize(objectPoolParent);
        }

        worldData = GetComponent<WorldData>();

        #region remove_antiCheat
        // Each saved value follows the same rule: when the key exists the stored value replaces
        // the field, otherwise the field's current default is written so the next launch finds it.
        if (!ES2.Exists("isSoundOn"))
        {
            ES2.Save(isSoundOn, "isSoundOn");
        }
        else
        {
            isSoundOn = ES2.Load<bool>("isSoundOn");
        }

        if (!ES2.Exists("isMusicOn"))
        {
            ES2.Save(isMusicOn, "isMusicOn");
        }
        else
        {
            isMusicOn = ES2.Load<bool>("isMusicOn");
        }

        if (!ES2.Exists("hiScore"))
        {
            ES2.Save(HiScore, "hiScore");
        }
        else
        {
            // Goes through the HiScore setter, so a stored value outside 0..9999 is clamped on
            // load.
            HiScore = ES2.Load<int>("hiScore");
        }

        if (ES2.Exists("userLevel"))
        {
            userLevel = ES2.Load<int>("userLevel");
        }
        else
        {
            ES2.Save(userLevel, "userLevel");
        }
        // The current game level starts at the saved user level; GameOverSceneController later
        // compares the two to decide whether a success counts as new progress.
        gameLevel = userLevel;

        if (ES2.Exists("lastSelectedLevel"))
        {
            lastSelectedLevel = ES2.Load<int>("lastSelectedLevel");
        }
        else
        {
            ES2.Save(lastSelectedLevel, "lastSelectedLevel");
        }

        if (ES2.Exists("isBabyVisible"))
        {
            isBabyVisible = ES2.Load<bool>("isBabyVisible");
        }
        else
        {
            ES2.Save(isBabyVisible, "isBabyVisible");
        }
        #endregion

        // Stored under a file-and-tag path rather than a plain key, and read back with
        // LoadDictionary to keep its int keys and values.
        if (ES2.Exists("myFile.txt?tag=levelClearCount"))
        {
            levelClearCount = ES2.LoadDictionary<int, int>("myFile.txt?tag=levelClearCount");
        }
        else
        {
            ES2.Save(levelClearCount, "myFile.txt?tag=levelClearCount");
        }

        if (ES2.Exists("haveNewLandmark"))
        {
            haveNewLandmark = ES2.Load<bool>("haveNewLandmark");
        }
        else
        {
            // These four flags are set to false explicitly before saving, so the saved default
            // does not depend on a value set in the inspector.
            haveNewLandmark = false;
            ES2.Save(haveNewLandmark, "haveNewLandmark");
        }

        if (ES2.Exists("isInfiniteModeAvailable"))
        {
            isInfiniteModeAvailable = ES2.Load<bool>("isInfiniteModeAvailable");
        }
        else
        {
            isInfiniteModeAvailable = false;
            ES2.Save(isInfiniteModeAvailable, "isInfiniteModeAvailable");
        }

        if (ES2.Exists("isSignIn"))
        {
            isSignIn = ES2.Load<bool>("isSignIn");
        }
        else
        {
            isSignIn = false;
            ES2.Save(isSignIn, "isSignIn");
        }

        if (ES2.Exists("isNoAdsActive"))
        {
            isNoAdsActive = ES2.Load<bool>("isNoAdsActive");
        }
        else
        {
            isNoAdsActive = false;
            ES2.Save(isNoAdsActive, "isNoAdsActive");
        }
    }

    #endregion

    #region Listener관련

    // 이벤트 매니저 (그 이벤트의 타입, listeners)
    private Dictionary<EVENT_TYPE, List<IListener>> Listeners = new Dictionary<EVENT_TYPE, List<IListener>>();

    /// <summary>
    /// Lists are created lazily per event type; there is no duplicate check, so registering the
    /// same listener twice makes it receive every notification twice.
    /// </summary>
    public void AddListener(EVENT_TYPE Event_Type, IListener Listener)
    {
        List<IListener> ListenList = null;

        if (Listeners.TryGetValue(Event_Type, out ListenList))
        {
            ListenList.Add(Listener);
            return;
        }

        ListenList = new List<IListener>();
        ListenList.Add(Listener);
        Listeners.Add(Event_Type, ListenList);
    }

    /// <summary>
    /// Calls listeners in registration order on the caller's stack; an event type with no list is
    /// ignored.
    /// </summary>
    public void PostNotification(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        List<IListener> ListenList = null;
        if (!Listeners.TryGetValue(Event_Type, out ListenList))
            return;
        for (int i = 0; i < ListenList.Count; i++)
        {
            // Destroyed Unity components compare equal to null through Unity's Equals override, so
            // listeners whose objects are gone are skipped rather than called.
            if (!ListenList[i].Equals(null))
                ListenList[i].OnEvent(Event_Type, Sender, Param);
        }
    }

    /// <summary>
    /// Drops every listener of that type at once; there is no per-listener removal.
    /// </summary>
    public void RemoveEvent(EVENT_TYPE Event_Type)
    {
        Listeners.Remove(Event_Type);
    }

    /// <summary>
    /// Builds a fresh dictionary because entries cannot be removed from Listeners while it is being
    /// enumerated; event types left with no listeners are dropped.
    /// </summary>
    public void RemoveRedundancies()
    {
        Dictionary<EVENT_TYPE, List<IListener>> NewListeners
            = new Dictionary<EVENT_TYPE, List<IListener>>();

        // 리스너를 모두 돌면서
        foreach (KeyValuePair<EVENT_TYPE, List<IListener>> Item in Listeners)
        {
            // null 인 리스너는 지움.
            for (int i = Item.Value.Count - 1; i >= 0; i--)
            {
                // Walking backward keeps RemoveAt from shifting items that are still to be
                // checked.
                if (Item.Value[i].Equals(null))
                    Item.Value.RemoveAt(i);
            }

            if (Item.Value.Count > 0)
                NewListeners.Add(Item.Key, Item.Value);
        }

        Listeners = NewListeners;
    }
    #endregion

    #region PoolingFeature

    public Transform objectPoolParent;

    public List<PooledObject> objectPool = new List<PooledObject>();

    // get item num in list
    // itemNum = item.poolItemNum
    public bool PushToPool(int itemNum, GameObject item, Transform parent = null)
    {
        // 1. pool에서 item 찾기
        PooledObject poolItem = GetPoolItem(itemNum);

        // poolItem 못찾으면 실패
        if (poolItem == null)
        {
            // Unknown pool numbers return false and nothing is done with the item.
            return false;
        }

        //parent 가 null이면 기본값 자신
        poolItem.PushToPool(item, parent == null ? this.transform : parent);

        return true;
    }

    public GameObject PopFromPool(int itemNum, Transform parent = null)
    {
        PooledObject poolItem = GetPoolItem(itemNum);

        if (poolItem == null)
        {
            return null;
        }

        // Unlike PushToPool, a null parent is passed through unchanged to the pool entry.
        return poolItem.PopFromPool(parent);
    }

    /// <summary>
    /// Linear search by poolItemNum; the first match wins if numbers repeat, and negative numbers
    /// are valid keys.
    /// </summary>
    private PooledObject GetPoolItem(int itemNum)
    {
        for (int i = 0; i < objectPool.Count; i++)
        {
            if (objectPool[i].poolItemNum == itemNum)
            {
                return objectPool[i];
            }
        }

        return null;
    }

    void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so stale listeners are pruned after each scene
        // load only while this manager is enabled.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        RemoveRedundancies();
    }
    #endregion

    #region BasicData

    // 주어진 조건에서의 결과 ; 성공 or 실패(길에서 벗어남 - 떨어짐, 프로그그 비틀거림 - 죽음)
    public enum RESULT_STATE
    {
        /// <summary>
        /// Stored in result as an int; GameOverSceneController branches on each value.
        /// </summary>
        SUCCESS, FALL, DIE, BILLY_TO_ALEX, BILLY_TO_AMY, INFINITE
    }

    [HideInInspector]
    public WorldData worldData;

    public int userLevel = 1;
    public int gameLevel = 1;

    public int countForAd = 0;          // 게임오버씬에 있는 횟수. 이게 일정 횟수가 넘어가면 광고 보여주기
    public int countForAdInMain = 0;    // 메인씬에 있는 횟수. 이게 일정 횟수가 넘어가면 광고 보여주기

    public bool inputAllowed = true;    // 입력 받는게 가능한지 체크 (필요한거 같아서 넣음);

    int _hiScore;       // 희소기록
    public int score = 0;

    public int result = (int)RESULT_STATE.FALL;
    public bool isPlayingBgmNow;
    public int toAddedPopulation; // 게임 진행 도중 추가된 타일 개수

    public bool isPaused;       // 일시정지 여부

    public bool isQuitting;     // 이전 게임을 나왔는지

    public bool isTutorial;

    public bool abbreviatedByTiles = true; // true일 때는 타일 개수만으로 결과 산정, false는 나머지 판단 조건추가

    public int toBeAddedTiles = 0;  // 타일 추가 예정 카운트 - 힌트표시용

    public int prevSceneNum;
    #region landmarks

    public List<int> newLandmarkList = new List<int>();     // 새로 클리어한 랜드마크 -> 랜드마크읽기 씬에서 읽어들인 후 비우기

    public List<string> landmarkName = new List <string>()
    {"Snowman", "Shamrock", "Saint   Basil's   Cathedral", "Eiffel   Tower", "Colosseum"
        , "Great   Wall   of   China", "Namdaemun", "Cherry   Blossom", "Statue   of   Liberty", "Apple"
        , "Great   Pyramid   of   Giza", "Taj   Mahal", "Skyscraper", "Chichen   Itza", "Great   Mosque   of   Djenne", "Cactus"
        , "Angkor   Wat", "Christ   the   Redeemer", "Moai", "Opera   House", "Space   Shuttle"};

    //0 SnowMan 1 shamrock 2 saintbasil 3 eiffeltower 4 colosseum 5 greatwallofchina 6 namdaemun 7 cherryblossom 8 statueofliberty 9 apple
    //10 giza 11 tajmahal 12 skyscraper 13 chichenitza 14 greatmosqueofdjenne 15 cactus 16 angkorwat 17 christtheredeemer 18 moai 19 operahouse 20 spaceshuttle


    public bool haveNewLandmark;

    public Dictionary<int, bool> landmarkUserData = new Dictionary<int, bool>();     // 랜드마크 클리어 상황 기록
    #endregion
    public bool isInfiniteModeAvailable;        // 이제 관계에서 내 최고 레벨 도달

    public bool isSignIn;       // 로그인 성공했는지

    public bool isNoAdsActive;  // 광고 지우기 구매 여부

    public bool isMusicOn = true;    // 음악 켜짐 유무
    public bool isSoundOn = true;    // 음향 켜짐 유무

    public int lastSelectedLevel = 1;   // 마지막에 선택한 레벨

    public Dictionary<int, int> levelClearCount = new Dictionary<int, int>();    // 인터뷰씬에서의 레벨별 걸린 시간 정보 (dictionary<level, time>)

    public bool isBabyVisible = true; // 힌트 화면에서 Baby Mode진입했는지

    public bool isInfinite;

    public bool isWingActive;
    #endregion

    #region basicData - HiScore
    /// <summary>
    /// Every assignment is clamped to 0..9999; for example, setting 12000 stores 9999 and -5 stores
    /// 0.
    /// </summary>
    public int HiScore
    {
        get { return _hiScore; }
        set { _hiScore = Mathf.Clamp(value, 0, 9999); }
    }
    #endregion
}
