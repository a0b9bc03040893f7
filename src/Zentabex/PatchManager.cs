using UnityEngine;

using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace Zentabex
{
    /* PatchManager class
     * makes the local databases before the managers read them
     * doonadb.db : game data, rebuilt from StreamingAssets/doonadb.sql at every start
     * playerdb.db : player progress, made from StreamingAssets/playerdb.sql only when missing
     */
    public class PatchManager : MonoBehaviour
    {
        private static PatchManager _instance;

        public static PatchManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<PatchManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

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

        public IEnumerator InitCo()
        {
            Debug.Log("Patch Manager Init");

            // game data always follows the shipped script
            string gameDataPath = Application.persistentDataPath + "/doonadb.db";
            if (File.Exists(gameDataPath))
            {
                File.Delete(gameDataPath);
            }
            MakeDatabase(gameDataPath, "doonadb.sql");

            // player progress is kept across starts
            string playerDataPath = Application.persistentDataPath + "/playerdb.db";
            if (!File.Exists(playerDataPath))
            {
                MakeDatabase(playerDataPath, "playerdb.sql");
            }

            yield return null;
        }

        // make an empty database file and run the script on it, one statement at a time
        private void MakeDatabase(string path, string scriptName)
        {
            File.Create(path).Dispose();
            string script = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, scriptName));

            SQLiteDB db = new SQLiteDB();
            db.Open(path);

            // every statement of the script ends with ';' at the end of a line
            foreach (string statement in Regex.Split(script, @";\s*\n"))
            {
                if (statement.Trim().Length == 0)
                {
                    continue;
                }

                SQLiteQuery q = new SQLiteQuery(db, statement);
                q.Step();
                q.Release();
            }

            db.Close();
        }
    }
}
