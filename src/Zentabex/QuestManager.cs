using UnityEngine;

using System.Collections.Generic;

namespace Zentabex
{
    /* QuestManager class
     * one quest at a time during a run : "stage" (clear stages), "box" (break boxes), "shrine" (pray at shrines)
     * goals and score rewards come from the quest table of doonadb.db
     */
    public class QuestManager : MonoBehaviour
    {
        private static QuestManager _instance;

        public static QuestManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<QuestManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        // current quest and its progress
        public string questId;
        public int questValue;

        public List<string> questList;
        public Dictionary<string, int> questGoal;
        private Dictionary<string, int> questReward;

        private void Awake()
        {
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
            Debug.Log("Quest Manager Init");

            questList = new List<string>();
            questGoal = new Dictionary<string, int>();
            questReward = new Dictionary<string, int>();

            SQLiteDB db = new SQLiteDB();
            db.Open(Application.persistentDataPath + "/doonadb.db");

            SQLiteQuery q = new SQLiteQuery(db, "select * from quest");
            while (q.Step())
            {
                string id = q.GetString("questId");
                questList.Add(id);
                questGoal.Add(id, q.GetInteger("goal"));
                questReward.Add(id, q.GetInteger("reward"));
            }
            q.Release();

            db.Close();
        }

        public void AssignNewQuest()
        {
            questId = questList[Random.Range(0, questList.Count)];
            questValue = 0;
        }

        // key : "stage", "box" or "shrine"; only the current quest moves on
        public void AddQuestValue(string key)
        {
            if (!key.Equals(questId) || questValue >= questGoal[questId])
            {
                return;
            }

            questValue++;

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            pm.pum.UpdateQuestPanel(questValue, questGoal[questId]);

            // reward per difficulty step, as shrines give
            if (questValue == questGoal[questId])
            {
                pm.AddScore(questReward[questId] * (int)GameManager.Instance.GetGameDifficulty(), ScoreType.quest);
                pm.pum.QuestComplete();
            }
        }
    }
}
