/*
 * Tracks the player's coins, the current run's score and the best score. Coins and the best score
 * live in the player table of the SQLite file playerdb.db, in the rows keyed 'coin' and
 * 'bestscore', and are read from the intValue column; every database method opens, queries and
 * closes its own connection. The run score is split by category in scoreData, and its total is
 * copied into PlayerPrefs under preferenceScore after each change. The coin field caches the
 * database balance.
 */
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public struct ScoreStruct
    {
        public int killScore;
        public int comboScore;
        public int coinScore;
        public int craftScore;
        public int shrineScore;
        public int questScore;

        /// <summary>
        /// Computed on each read as the sum of the six categories, so kill 100, combo 20 and coin 5
        /// give 125.
        /// </summary>
        public int score
        {
            get { return killScore + comboScore + coinScore + craftScore + shrineScore + questScore; }
        }
    }

    public class ScoreManager : MonoBehaviour
    {
        //=======================================
        // Variables
        //=======================================
        private static ScoreManager _instance;
        /// <summary>
        /// Cached balance, refreshed from the database in Init and at the start of each add or
        /// remove; ResetCoin leaves it unchanged.
        /// </summary>
        [Header("Coin")]
        public int coin;
        [Header("Score")]
        public ScoreStruct scoreData;
        public string preferenceCoin    = "coin";
        public string preferenceScore   = "score";
        //=======================================
        // Properties
        //=======================================
        public static ScoreManager Instance
        {
            // Needs a ScoreManager in a loaded scene on first access; otherwise the lookup returns
            // null and the next line throws.
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<ScoreManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }
        //=======================================
        // Unity Methods
        //=======================================
        private void Awake()
        {
            if (_instance == null)
            {
                DontDestroyOnLoad(this.gameObject);
                _instance = this;
                // Only the kept instance loads the coin balance; a duplicate is destroyed without
                // calling Init.
                Init();
            }
            else if (_instance != this)
            {
                Destroy(this.gameObject);
            }
        }
        //=======================================
        // Methods
        //=======================================
        private void Init()
        {
            // debug
            Debug.Log("Score Manager Init");

            coin = GetCoinBalance();
        }

        private void CoinMigration()
        {
            Debug.Log("ScoreManager.CoinMigration()");

            // Sets the migration flag, then copies the database coin value into the PlayerPrefs
            // coin key and saves PlayerPrefs.
            PlayerPrefs.SetInt("migration", 1);

            SQLiteDB db         = new SQLiteDB();
            string dataPath     = Application.persistentDataPath + "/" + "playerdb.db";
            db.Open(dataPath);

            SQLiteQuery q       = new SQLiteQuery(db, "select * from player where key='coin'");
            q.Step();
            int prevCoin        = q.GetInteger("intValue");
            q.Release();

            db.Close();

            PlayerPrefs.SetInt(preferenceCoin, prevCoin);
            PlayerPrefs.Save();
        }

        public void ResetCoin()
        {
            SQLiteDB db         = new SQLiteDB();
            string dataPath     = Application.persistentDataPath + "/" + "playerdb.db";
            db.Open(dataPath);

            SQLiteQuery q       = new SQLiteQuery(db, "update player set intValue = 0 where key='coin'");
            q.Step();
            q.Release();

            db.Close();
        }
        /// <summary>
        /// Get Coin Balance
        /// </summary>
        /// <returns></returns>
        public int GetCoinBalance()
        {
            int balance = 0;

            SQLiteDB db     = new SQLiteDB();
            string dataPath = Application.persistentDataPath + "/" + "playerdb.db";
            db.Open(dataPath);

            SQLiteQuery q   = new SQLiteQuery(db, "select * from player where key='coin'");
            // A single Step reads the first matching row, so the balance comes from the first
            // 'coin' row.
            q.Step();
            balance         = q.GetInteger("intValue");
            q.Release();

            db.Close();

            return balance;
        }

        /// <summary>
        /// Add coin to balance
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int AddCoinToBalance(int value)
        {
            Debug.Log("ScoreManager.AddCoinToBalance(" + value + ")");
            Debug.Log("coin: " + coin);
            Debug.Log("value: " + value);

            // Reloads the stored balance before adding so an old cached value is not written back;
            // a stored 40 plus 15 writes and returns 55.
            coin        = GetCoinBalance();
            coin        += value;

            SQLiteDB db     = new SQLiteDB();
            string dataPath = Application.persistentDataPath + "/" + "playerdb.db";
            db.Open(dataPath);

            SQLiteQuery q   = new SQLiteQuery(db, "update player set intValue = ? where key='coin'");
            // Binds the value to the ? parameter instead of joining it into the SQL text.
            q.Bind(coin);
            q.Step();
            q.Release();

            db.Close();
            return coin;
        }

        /// <summary>
        /// Remove coin from balance
        /// </summary>
        /// <param name="value"></param>
        public void RemoveCoinFromBalance(int value)
        {
            Debug.Log("RemoveCoinFromBalance(" + value + ")");

            coin            = GetCoinBalance();
            coin            -= value;

            // Clamps at zero, so a stored 10 minus 25 gives -15 and 0 is written.
            if (coin < 0)
                coin        = 0;

            SQLiteDB db     = new SQLiteDB();
            string dataPath = Application.persistentDataPath + "/" + "playerdb.db";
            db.Open(dataPath);

            SQLiteQuery q   = new SQLiteQuery(db, "update player set intValue = ? where key='coin'");
            q.Bind(coin);
            q.Step();
            q.Release();

            db.Close();
        }

        /// <summary>
        /// Reset Score
        /// </summary>
        public void ResetScore()
        {
            // Zeroes both the in-memory categories and the stored total.
            scoreData.killScore     = 0;
            scoreData.comboScore    = 0;
            scoreData.coinScore     = 0;
            scoreData.craftScore    = 0;
            scoreData.shrineScore   = 0;
            scoreData.questScore    = 0;

            PlayerPrefs.SetInt(preferenceScore, 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Get Score
        /// </summary>
        /// <returns></returns>
        public int GetScore()
        {
            // Reads the stored total, not scoreData, and returns 0 when nothing has been stored.
            return PlayerPrefs.GetInt(preferenceScore, 0);
        }

        /// <summary>
        /// Add score to balance
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int AddScore(int value, ScoreType scoreType)
        {
            // Adds value to the matching category, while a scoreType outside these six adds
            // nothing but the total is still written; kill 40 then combo 10 stores 50.
            if (scoreType == ScoreType.kill)
                scoreData.killScore     += value;
            else if (scoreType == ScoreType.combo)
                scoreData.comboScore    += value;
            else if (scoreType == ScoreType.coin)
                scoreData.coinScore     += value;
            else if (scoreType == ScoreType.craft)
                scoreData.craftScore    += value;
            else if (scoreType == ScoreType.shrine)
                scoreData.shrineScore   += value;
            else if (scoreType == ScoreType.quest)
                scoreData.questScore    += value;

            PlayerPrefs.SetInt(preferenceScore, scoreData.score);
            PlayerPrefs.Save();
            // Returns the total just stored by reading it back from PlayerPrefs.
            return GetScore();
        }

        /// <summary>
        /// Get Best Score
        /// </summary>
        /// <returns></returns>
        public int GetBestScore()
        {
            int bestScore   = 0;

            SQLiteDB db     = new SQLiteDB();
            string dataPath = Application.persistentDataPath + "/" + "playerdb.db";
            db.Open(dataPath);

            // Uses the same single-row read as GetCoinBalance, for the 'bestscore' key.
            SQLiteQuery q   = new SQLiteQuery(db, "select * from player where key='bestscore'");
            q.Step();
            bestScore       = q.GetInteger("intValue");
            q.Release();

            db.Close();

            return bestScore;
        }

        /// <summary>
        /// Set Best Score
        /// </summary>
        /// <param name="value"></param>
        public void SetBestScore(int value)
        {
            Debug.Log("SM.SetBestScore(" + value + ")");

            SQLiteDB db     = new SQLiteDB();
            string dataPath = Application.persistentDataPath + "/" + "playerdb.db";
            db.Open(dataPath);

            // Writes the value without comparing it to the stored best, so the caller must decide
            // whether it is a new best.
            SQLiteQuery q   = new SQLiteQuery(db, "update player set intValue = ? where key='bestscore'");
            q.Bind(value);
            q.Step();
            q.Release();

            db.Close();
        }

        /// <summary>
        /// send score to google platform
        /// </summary>
        /// <param name="value"></param>
        public void SendScoreToPlatform(int value)
        {
            Debug.Log("ScoreManager.SendScoreToPlatform(" + value + ")");
            // Passes the selected character id from GameManager as the first argument, together
            // with the score.
            GPGSManager.Instance.AddScoreToLeaderBoard(GameManager.Instance.selectedCharacterId, value);
        }
    }
}
