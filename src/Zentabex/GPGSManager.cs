using UnityEngine;
using UnityEngine.SceneManagement;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;


namespace Zentabex
{
  /* Google Play Games Service Manager class
   * contents :
   *  1. authentication - GPGS account is based on google account
   *  2. LeaderBoard - report the score of each game character
   *  3. Achievement - report achievement progress
   */
  public class GPGSManager : MonoBehaviour
  {
    // singleton instance
    private static GPGSManager _instance;
    /// <summary>
    /// This follows the same singleton pattern as GameManager; it returns null, or throws on
    /// DontDestroyOnLoad, if no GPGSManager is in a loaded scene.
    /// </summary>
    public static GPGSManager Instance
    {
      get
      {
        // when singleton instance is not set
        if (_instance == null)
        {
          _instance = FindObjectOfType<GPGSManager>();
          DontDestroyOnLoad(_instance.gameObject);
        }
        return _instance;
      }
    }

    // authentication result variable
    public bool bLogin { get; set; }

    // init singleton
    private void Awake()
    {
      // singleton init code
      if (_instance == null)
      {
        DontDestroyOnLoad(gameObject);
        _instance = this;
      }
      else if (_instance != this)
      {
        Destroy(gameObject);
      }
    }

    // is called from GameManager
    // for google play platform init
    public void Init()
    {
        Debug.Log("GPGS Manager Init");

        // build default config and set config to client
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        // The platform must be initialized and activated before any Social call, because Activate
        // makes Play Games the backend behind Social.Active and Social.localUser.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    // authentication process
    // successful login is not necessary for playing game
    public void LoginGPGS()
    {
        Debug.Log("GPGSManager.LoginGPGS()");

        // The authenticate result goes to LoginCallBackGPGS, which sets bLogin.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                LoginCallBackGPGS(success);
            });
        }
    }

    // login logic result
    public void LoginCallBackGPGS(bool result)
    {
        Debug.Log("GPGSManager.LoginCallBackGPGS()");

        if (result)
        {
            Debug.Log("login success");
        }

        bLogin = result;
    }

    // logout
    public void LogoutGPGS()
    {
        Debug.Log("GPGSManager.LogoutGPGS()");

        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
            // bLogin is cleared only when a user was authenticated; otherwise it keeps its old
            // value.
            bLogin = false;
        }
    }

    // Leaderboard logic section
    // param: playing character, value - reported score
    public void AddScoreToLeaderBoard(string characterId, int value)
    {
        // Each character reports to its own board, and an unknown characterId goes to the default
        // board, the same one zentabex uses.
        Debug.Log("GPGSManager.AddScoreToLeaderBoard(" + characterId + ", " + value + ")");

        // points to each leaderboard of each character
        string leaderBoardId = "LEADERBOARD_ID_DEFAULT";
        //leaderboard default zentabex
        switch (characterId)
        {
            case "zentabex":
                leaderBoardId = "LEADERBOARD_ID_DEFAULT";
                break;
            case "marco":
                leaderBoardId = "LEADERBOARD_ID_MARCO";
                break;
            case "tell":
                leaderBoardId = "LEADERBOARD_ID_TELL";
                break;
            case "mithrandir":
                leaderBoardId = "LEADERBOARD_ID_MITHRANDIR";
                break;
            case "emily":
                leaderBoardId = "LEADERBOARD_ID_EMILY";
                break;
            case "kunio":
                leaderBoardId = "LEADERBOARD_ID_KUNIO";
                break;
            case "jung":
                leaderBoardId = "LEADERBOARD_ID_JUNG";
                break;
            case "babra":
                leaderBoardId = "LEADERBOARD_ID_BABRA";
                break;
            case "drump":
                leaderBoardId = "LEADERBOARD_ID_DRUMP";
                break;
            case "incago":
                leaderBoardId = "LEADERBOARD_ID_INCAGO";
                break;
            case "feihung":
                leaderBoardId = "LEADERBOARD_ID_FEIHUNG";
                break;
            case "liubei":
                leaderBoardId = "LEADERBOARD_ID_LIUBEI";
                break;
            case "guanyu":
                leaderBoardId = "LEADERBOARD_ID_GUANYU";
                break;
            case "zhangfei":
                leaderBoardId = "LEADERBOARD_ID_ZHANGFEI";
                break;
            case "sejong":
                leaderBoardId = "LEADERBOARD_ID_SEJONG";
                break;
            case "sunsinyi":
                leaderBoardId = "LEADERBOARD_ID_SUNSINYI";
                break;
            default:
                leaderBoardId = "LEADERBOARD_ID_DEFAULT";
                break;
        }
        Debug.Log(leaderBoardId);
        // report value to selected leaderboard
        Social.ReportScore(value, leaderBoardId,
          (bool success) => {
              // The report result is ignored, so a failed or unauthenticated report gives no error
              // and is not retried.
              return;
            });
    }

    // for showing leaderboard
    // used in TitlePanelManager
    public void ShowLeaderBoard()
    {
        Debug.Log("GPGSManager.ShowLeaderBoard()");
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    // for showing achievement
    // used in TitlePanelManager
    public void ShowAchievement()
    {
        Debug.Log("GPGSManager.ShowAchievement()");
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    // for achievement reporting
    public void Achievement(string achievementId, float progress)
    {
        Debug.Log("GPGSManager.Achievement()");

        // Social.ReportProgress takes progress as a value from 0 to 100. The result is ignored
        // here, as with scores.
        Social.ReportProgress(achievementId, progress,
          (bool success) => {
              return;
            });
    }
  }
}
