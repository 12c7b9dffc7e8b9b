/*
 * Connects the game to Google Play Games for sign-in, leaderboards and achievements, driven mostly
 * by GameManager events. Start registers for three event types, activates the Play Games platform,
 * and signs in automatically if a previous sign-in was saved. The sign-in callback records the
 * outcome, announces it with GPGS_SIGNIN_COMPLETE, and on the first success saves the flag and
 * uploads the stored high score and level. Later REPORT_SCORE, REPORT_USER_LEVEL and
 * SHOW_LEADERBOARD events report the manager's current values or open the matching leaderboard.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

public class GooglePlayManager : MonoBehaviour, IListener
{
    /// <summary>
    /// Result of the latest sign-in callback in this session; InitializeGPGS resets it, unlike
    /// GameManager.isSignIn, which is saved.
    /// </summary>
    public bool isLogin { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        GameManager.Instance.AddListener(EVENT_TYPE.REPORT_SCORE, this);
        GameManager.Instance.AddListener(EVENT_TYPE.REPORT_USER_LEVEL, this);
        GameManager.Instance.AddListener(EVENT_TYPE.SHOW_LEADERBOARD, this);

        // Activation must come before any Social call, including the login below and the
        // PlayGamesPlatform casts later on.
        InitializeGPGS();

        if(GameManager.Instance.isSignIn == true)
        {
            LoginGPGS();
        }
    }

    public void InitializeGPGS()
    {
        // 초기화. 게임 시작 후 제일 처음 해줘야 함
        isLogin = false;
        PlayGamesPlatform.Activate();
    }

    public void LoginGPGS()
    {
        // 로그인
        if(!Social.localUser.authenticated)
        {
            // Authentication completes asynchronously and LoginCallBackGPGS receives the outcome;
            // already-authenticated users skip the request.
            Social.localUser.Authenticate(LoginCallBackGPGS);
        }
    }

    public void LoginCallBackGPGS(bool result)
    {
        isLogin = result;

        // Posted on both success and failure, before the saved flag is updated.
        GameManager.Instance.PostNotification(EVENT_TYPE.GPGS_SIGNIN_COMPLETE, this);

        // The first successful callback marks the user signed in and saves it.
        if (result && GameManager.Instance.isSignIn == false)
        {
            GameManager.Instance.isSignIn = true;
            ES2.Save(GameManager.Instance.isSignIn, "isSignIn");

            // Only nonzero scores and levels above the starting level 1 are uploaded.
            if (GameManager.Instance.HiScore > 0)
            {
                ReportScore(GameManager.Instance.HiScore);
            }
            if (GameManager.Instance.userLevel > 1)
            {
                ReportUserLevel(GameManager.Instance.userLevel);
            }
        }
    }

    public void LogoutGPGS()
    {
        // 로그아웃
        
        if(Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
            // isLogin is cleared only when a signed-in user was actually signed out.
            isLogin = false;
        }

    }

    // LEADER BOARD CLASSIC ==============================================
    public void ReportScore(int score)
    {
        // The completion result is not used.
        Social.ReportScore(score, "YOUR_LEADERBOARD_HI_SCORE_ID", (bool success) =>
        {
            // called when the report completes...
        });
    }

    public void ReportUserLevel(int level)
    {
        Social.ReportScore(level, "YOUR_LEADERBOARD_LEVEL_ID", (bool success) =>
        {
            // called when the report completes...
        });
    }

    public void ShowLeaderboardUI()
    {
        // id값이 없을 때 기본 리더보드가 보임
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// The cast relies on InitializeGPGS having made PlayGamesPlatform the active social platform.
    /// </summary>
    public void ShowHiScoreLeaderboardUI()
    {
        ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("YOUR_LEADERBOARD_HI_SCORE_ID");
    }

    public void ShowUserLevelLeaderboardUI()
    {
        ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("YOUR_LEADERBOARD_LEVEL_ID");

    }
    // DONE~LEADER BOARD CLASSIC ================================================

    public void ShowAchievementUI()
    {
        Social.ShowAchievementsUI();
    }

    // 구글 로그인 상태인지 체크
    public bool isSignIn()
    {
        // Reads live authentication, which can differ from both isLogin and the saved
        // GameManager.isSignIn.
        return Social.localUser.authenticated;
    }

    // EVENT STUFF ========================================================
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        switch (Event_Type)
        {
            // Reports this round's score rather than HiScore, then unlocks achievements.
            case EVENT_TYPE.REPORT_SCORE:
                // 기록 갱신
                ReportScore(GameManager.Instance.score);

                //업적 완료
                if(GameManager.Instance.score >= 1000)
                {
                    // Unlocked - 1000
                    Social.ReportProgress("YOUR_ACHIEVEMENT_1000_ID", 100.0, null);
                }
                // The checks are independent, so one score unlocks every threshold it reaches: 320
                // unlocks 300, 200, 150, 100 and 50; progress 100.0 marks each as complete.
                if (GameManager.Instance.score >= 700)
                {
                    // Unlocked - 700
                    Social.ReportProgress("YOUR_ACHIEVEMENT_700_ID", 100.0, null);
                }
                if (GameManager.Instance.score >= 500)
                {
                    // Unlocked - 500
                    Social.ReportProgress("YOUR_ACHIEVEMENT_500_ID", 100.0, null);
                }
                if (GameManager.Instance.score >= 300)
                {
                    // Unlocked - 300
                    Social.ReportProgress("YOUR_ACHIEVEMENT_300_ID", 100.0, null);
                }
                if (GameManager.Instance.score >= 200)
                {
                    // Unlocked - 200
                    Social.ReportProgress("YOUR_ACHIEVEMENT_200_ID", 100.0, null);
                }
                if (GameManager.Instance.score >= 150)
                {
                    // Unlocked - 150
                    Social.ReportProgress("YOUR_ACHIEVEMENT_150_ID", 100.0, null);
                }
                if (GameManager.Instance.score >= 100)
                {
                    // Unlocked - 100
                    Social.ReportProgress("YOUR_ACHIEVEMENT_100_ID", 100.0, null);
                }
                if (GameManager.Instance.score >= 50)
                {
                    // Unlocked - 50
                    Social.ReportProgress("YOUR_ACHIEVEMENT_50_ID", 100.0, null);
                }
                break;

            case EVENT_TYPE.REPORT_USER_LEVEL:
                // 리더보드 갱신
                ReportUserLevel(GameManager.Instance.userLevel);
                break;

            case EVENT_TYPE.SHOW_LEADERBOARD:
                // 로그인 되어있는지 체크.
                if (GameManager.Instance.isSignIn == false)
                {
                    // Either flag being false leads to a LoginGPGS call, which returns early if
                    // the user is already authenticated.
                    LoginGPGS();
                }
                if (isLogin == false)
                {
                    LoginGPGS();
                }

                // 리더보드 전시
                if (SceneManager.GetActiveScene().buildIndex == 0)
                {
                    // Build index 0 opens the general leaderboard view; in other scenes infinite
                    // mode picks the high-score board and normal play the level board.
                    ShowLeaderboardUI();
                }
                else if(GameManager.Instance.isInfinite == true)
                {
                    ShowHiScoreLeaderboardUI();
                }
                else
                {
                    ShowUserLevelLeaderboardUI();
                }
                break;
        }
    }
}
