using UnityEngine;

using System.Collections.Generic;

using Mono.Data.SqliteClient;
using System.Data;

using System;
using System.Linq;
using Newtonsoft.Json;

namespace Zentabex
{
    /// <summary>
    /// Newtonsoft.Json needs a matching constructor or a settable member to fill this, and the
    /// parameter names here match the fields.
    /// </summary>
    [Serializable]
    // translation of one key
    public class Translate
    {
        public string key = null;
        public Dictionary<string, string> translation = new Dictionary<string, string>();

        public Translate(string key, Dictionary<string, string> translation)
        {
            this.key = key;
            this.translation = translation;
        }
    }

    /* LanguageManager class
     * this class is for translating language
     * therefore, there are support of 4 languages including English
     * English / Korean / Japanese / Chinese
     */
    public class LanguageManager : MonoBehaviour
    {
        // singleton instance
        private static LanguageManager _instance;
        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<LanguageManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        // language type / with language pref key
        private LanguageType currentLanguageType;
        /// <summary>
        /// This is the PlayerPrefs key that holds the LanguageType name. Its default, "english",
        /// must stay a member name, or Enum.Parse throws.
        /// </summary>
        private string languageTypePrefKey = "language";

        // list of translate / translate dictionary
        public List<Translate> translateList = new List<Translate>();
        public Dictionary<string, Dictionary<string, string>> translateDictionary = new Dictionary<string, Dictionary<string, string>>();

        // font setting for languages
        public Font defaultFont;
        public Font krjpFont;

        // singleton init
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

        // major init sec of this method
        public void Init()
        {
            Debug.Log("Language Manager Init");

            // init language sets
            translateList.Clear();
            translateDictionary.Clear();

            // load language type from pref
            currentLanguageType = GetLanguageTypeFromPref();

            // make trans list
            translateList = new List<Translate>();

            // make sqlite object
            SQLiteDB sqLiteDB = new SQLiteDB();

            // open sql
            string path = Application.persistentDataPath + "/doonadb.db";
            // The database is read from persistentDataPath, so it must already be there,
            // presumably put in place by the patch step that GameManager awaits first.
            sqLiteDB.Open(path);

            // sql query - select all of translate
            SQLiteQuery sqLiteQuery = new SQLiteQuery(sqLiteDB, "select * from translate");


            // adding each row to List<Translate>
            while (sqLiteQuery.Step())
            {
                // The per-language keys match LanguageType.ToString(), which is how GetTranslate
                // finds them; a new language needs both a column and an enum member with the same
                // name.
                string key = sqLiteQuery.GetString("key");

                Dictionary<string, string> translation = new Dictionary<string, string>();

                // english
                translation.Add("english", sqLiteQuery.GetString("english"));
                // korean
                translation.Add("korean", sqLiteQuery.GetString("korean"));
                // japanese
                translation.Add("japanese", sqLiteQuery.GetString("japanese"));
                // chinese
                translation.Add("chinese", sqLiteQuery.GetString("chinese"));
                
                // save translation 
                
                translateList.Add(new Translate(key, translation));
            }
            sqLiteQuery.Release();
            sqLiteDB.Close();

            // make translate dictionary
            for (int i = 0; i < translateList.Count; i++)
            {
                // Dictionary.Add throws on a repeated key, so a duplicate key row in the translate
                // table stops Init.
                translateDictionary.Add(translateList[i].key, translateList[i].translation);
            }
        }


        // get language pref
        public LanguageType GetLanguageTypeFromPref()
        {
            return (LanguageType)Enum.Parse(typeof(LanguageType), PlayerPrefs.GetString(languageTypePrefKey, "english"));
        }
        

        // set language pref
        public void SetLanguageTypeToPref(LanguageType languageType)
        {
            currentLanguageType = languageType;
            PlayerPrefs.SetString(languageTypePrefKey, currentLanguageType.ToString());
            PlayerPrefs.Save();
        }

        // get translate
        public string GetTranslate(string key, LanguageType languageType)
        {
            // find translation by key and language, or return the key
            if (translateDictionary.ContainsKey(key))
            {
                if(translateDictionary[key].ContainsKey(languageType.ToString()))
                {
                    return translateDictionary[key][languageType.ToString()];
                }
                else
                {
                    // A missing key or a missing language falls back to the key itself, so
                    // untranslated text shows as its key and never as null.
                    Debug.Log(key + " is in translateDictionary but " + languageType.ToString() + " is isn't in translateDictionary");
                    return key;
                }
            }
            else
            {
                // no
                Debug.Log(key + " is not in translateDictionary");
                return key;
            }
        }

        // get font for client's language
        public Font GetFont()
        {
            // English uses the default font, and every other language, Chinese included, uses
            // krjpFont.
            if (GetLanguageTypeFromPref() == LanguageType.english)
            {
                return defaultFont;
            }
            else
            {
                return krjpFont;
            }
        }
        

        // override : no language argument
        public string GetTranslate(string key)
        {
            // This uses the language cached at Init or by the last SetLanguageTypeToPref call,
            // while GetFont reads the pref again on every call.
            return GetTranslate(key, currentLanguageType);
        }

        // update language text of all gui as current user's language
        public void AdjustLanguageType()
        {
            // FindObjectsOfTypeAll also returns inactive objects and loaded assets, such as
            // prefabs, so hidden UI is updated as well.
            LanguageComponent[] languageComponents = Resources.FindObjectsOfTypeAll(typeof(LanguageComponent)) as LanguageComponent[];
            foreach (LanguageComponent languageComponent in languageComponents)
            {
                languageComponent.UpdateText();
            }
        }
    }
}
