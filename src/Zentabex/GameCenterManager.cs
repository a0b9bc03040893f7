/*
 * Keeps one Game Center component alive across scene loads and forwards login, leaderboard and
 * achievement calls to KTGameCenter.SharedCenter(). Leaderboard and achievement ids are written as
 * a prefix, a dash and a name, and only the part after the first dash is sent. bLogin holds the
 * last result passed to LoginCallBackGPGS; LoginGameCenter itself only starts authentication.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Zentabex
{
    public class GameCenterManager : MonoBehaviour
    {
        private static GameCenterManager _instance;
        private static Dictionary<string, int> tr;

        public static GameCenterManager Instance
        {
            get
            {
                // Falls back to a scene search when accessed before Awake, keeping the object
                // found across scene loads.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<GameCenterManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        public bool bLogin { get; set; }

        void Awake()
        {
            // The first instance to wake is kept; any later copy destroys its own GameObject.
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

        public void Init()
        {
            Debug.Log("GameCenter Manager Init");
        }

        public void LoginGameCenter()
        {
            // Only starts authentication; bLogin changes solely through LoginCallBackGPGS.
            KTGameCenter.SharedCenter().Authenticate();
        }

        public void LoginCallBackGPGS(bool result)
        {
            Debug.Log("GameCenterManager.LoginCallBackGPGS()");
            if (result)
            {
                Debug.Log("login success");

            }

            // Stored whether or not the login succeeded, so a failed callback clears an earlier
            // true.
            bLogin = result;
        }

        public void LogoutGPGS()
        {
            Debug.Log("GameCenterManager.LogoutGPGS()");
        }

        public void AddScoreToLeaderBoard(string characterId, int value)
        {
            Debug.Log("GameCenterManager.AddScoreToLeaderBoard()");

            string leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_ZENTABEX";

            // Any character id not listed falls back to the zentabex board.
            switch (characterId)
            {
                case "zentabex":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_ZENTABEX";
                        break;
                    }
                case "marco":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_MARCO";
                        break;
                    }
                case "tell":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_TELL";
                        break;
                    }
                case "mithrandir":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_MITHRANDIR";
                        break;
                    }
                case "emily":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_EMILY";
                        break;
                    }
                case "kunio":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_KUNIO";
                        break;
                    }
                case "jung":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_JUNG";
                        break;
                    }
                case "babra":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_BABRA";
                        break;
                    }
                case "drump":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_DRUMP";
                        break;
                    }
                case "telsatro":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_TELSATRO";
                        break;
                    }
                case "feihung":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_FEIHUNG";
                        break;
                    }
                case "liubei":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_LIUBEI";
                        break;
                    }
                case "guanyu":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_GUANYU";
                        break;
                    }
                case "zhangfei":
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_ZHANGFEI";
                        break;
                    }
                default:
                    {
                        leaderBoardId = "PLAYGAMES_APP_ID-LEADERBOARD_ZENTABEX";
                        break;
                    }

            }

            // Split('-')[1] keeps the text between the first and second dash, so
            // PLAYGAMES_APP_ID-LEADERBOARD_MARCO submits LEADERBOARD_MARCO; an id without a dash
            // throws IndexOutOfRangeException.
            KTGameCenter.SharedCenter().SubmitScore(value, leaderBoardId.Split('-')[1]);
        }

        public void ShowLeaderBoard()
        {
            Debug.Log("GameCenterManager.ShowLeaderBoard()");
            KTGameCenter.SharedCenter().ShowLeaderboard(null);
        }

        public void ShowAchievement()
        {
            Debug.Log("GameCenterManager.ShowAchievement()");
            KTGameCenter.SharedCenter().ShowAchievements();
        }

        public void Achievement(string achievementId, int progress)
        {
            Debug.Log("GameCenterManager.Achievement()");
            // Achievement ids use the same dash form: only the part after the first dash is sent,
            // with progress passed through as given.
            KTGameCenter.SharedCenter().SubmitAchievement(progress, achievementId.Split('-')[1], true);
        }
    }

}
