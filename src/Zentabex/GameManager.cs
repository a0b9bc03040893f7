using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using Newtonsoft.Json;

namespace Zentabex
{
    /* GameManager class
     * this class is core of initializing and updating game 
     * singleton -> destroy if there is more than one game manager
     * inherit monobehav -> it can start coroutines
     * relate all feature classes : RepositoryManager / SpriteManager / CraftManager / 
     *                              MusicManager / SoundManager / LanguageManager / 
     *                              AdsManager / GPGSManager / QuestManager
    */
    public class GameManager : MonoBehaviour
    {
        // random generator
        public System.Random prng;
        // current seed of game -> game manager manage the seed of the game and distribute it to all generating process
        public string currentSeed;
        
        /// <summary>
        /// Stage numbers count from 1, and a fresh game starts on the first stage.
        /// </summary>
        [Header("History")]
        // game history
        public int currentStageNumber = 1;
        public int nextBattleStageNumber = -99;
        public int playerStartingHealth;
        public int playerHealth;
        public List<Slot> equipmentSlotsHistory;
        public List<Slot> materialSlotsHistory;
        public List<Slot> instantSlotsHistory;
        public bool isRandomSeed;
        public bool isPlayerRevived;
        public bool isTownStage;
        public bool isStartStage;
        
        // character selection
        public string selectedCharacterId = "zentabex";
        public bool isStartWithAd;
        public int startPotionQuantity;
        public int startBombQuantity;
        public bool isInit;
        public SaveData saveData;
        public bool isContinueGame;


        // singleton property
        private static GameManager _instance;
        /// <summary>
        /// The lazy lookup only finds an instance already in a loaded scene; if none exists,
        /// _instance stays null and DontDestroyOnLoad throws on its gameObject.
        /// </summary>
        public static GameManager Instance
        {
            get
            {
                //singleton object is not set -> find and set dont destroy
                if (_instance == null)
                {
                    _instance = FindObjectOfType<GameManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        /// <summary>
        /// The first GameManager to wake stays across scene loads, and any later copy, such as one
        /// placed again in a reloaded scene, destroys itself so Instance always points to one
        /// object.
        /// </summary>
        private void Awake()
        {
            // singleton
            // is instance is not exist : make singleton
            if (_instance == null)
            {
                DontDestroyOnLoad(gameObject);
                _instance = this;
            }
            // or : destroy redundant gm
            else if (_instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
        }

        // init during loading scene
        // game manager init -> patch manager -> all modules init
        public IEnumerator Init()
        {
            // Order matters: the patch step is awaited before any manager reads local data, so
            // each Init sees patched content, and isInit turns true only after every manager has
            // run.
            Debug.Log("Game Manager Init");

            // setup game option
            SetQuality(GetQualityFromPref());

            // init random generator with current seed
            InitRandomGenerator(currentSeed, 0);

            // patch data before local init
            yield return StartCoroutine(PatchManager.Instance.InitCo());

            // init all managers with local data
            RepositoryManager.Instance.Init();
            // The managers are set up one after another, so an exception in one stops the rest and
            // leaves isInit false.
            SpriteManager.Instance.Init();
            CraftManager.Instance.Init();
            MusicManager.Instance.Init();
            SoundManager.Instance.Init();
            LanguageManager.Instance.Init();
            AdsManager.Instance.Init();
            GPGSManager.Instance.Init();

            // quest manager
            QuestManager.Instance.Init();

            // game init is done
            isInit = true;
        }

        // init seeding
        public void InitRandomGenerator(string seed, int stageNumber)
        {
            // initialize prng
            // seed + current stage number
            prng = new System.Random(GetStableHash(seed + stageNumber.ToString()));
        }

        // string.GetHashCode differs from process to process on .NET, so the same seed would give
        // another layout after a restart; this hash stays the same.
        private static int GetStableHash(string text)
        {
            int hash = 17;
            foreach (char c in text)
            {
                hash = unchecked(hash * 31 + c);
            }
            return hash;
        }

        // scene loading methods

        // for main scene
        public void LoadMainScene()
        {
            SceneManager.LoadScene("main");
        }

        // for playing the game : 'play' scene
        public void LoadPlayScene()
        {
            SceneManager.LoadScene("play");
        }

        // for lobby scene
        public void LoadLobbyScene()
        {
            SceneManager.LoadScene("lobby");
        }

        // set unity quality level and save it
        public void SetQuality(int value)
        {
            QualitySettings.SetQualityLevel(value);
            SetQualityToPref(value);
        }

        public int GetQualityFromPref()
        {
            // A first launch with no saved value falls back to quality level 5; SetQuality then
            // writes this level back, so the pref exists after the first Init.
            return PlayerPrefs.GetInt("quality", 5);
        }

        public void SetQualityToPref(int value)
        {
            PlayerPrefs.SetInt("quality", value);
            PlayerPrefs.Save();
        }

        // padding option
        public bool GetPaddingActive()
        {
            // The flag is stored as an int, because PlayerPrefs has no bool: 1 means on, and
            // anything else, including a missing key, means off.
            return PlayerPrefs.GetInt("padding", 0) == 1;
        }

        public void SetPaddingActive(bool value)
        {
            PlayerPrefs.SetInt("padding", (value) ? 1 : 0);
            PlayerPrefs.Save();
        }

        // handle player's device button layout
        public string GetUITypeFromPref()
        {
            return PlayerPrefs.GetString("ui", "phone");
        }

        public void SetUITypeToPref(string uiType)
        {
            PlayerPrefs.SetString("ui", uiType);
            PlayerPrefs.Save();
        }

        public ControlType GetControlTypeFromPref()
        {
            // Enum.Parse is case sensitive and throws on a stored name that matches no ControlType
            // member; the default "swipe" must stay a member name.
            return (ControlType)Enum.Parse(typeof(ControlType), PlayerPrefs.GetString("control", "swipe"));
        }

        public void SetControlTypeToPref(ControlType controlType)
        {
            PlayerPrefs.SetString("control", controlType.ToString());
            PlayerPrefs.Save();
        }

        // tutorial status
        public int GetTutorialStatus()
        {
            return PlayerPrefs.GetInt("tutorial", 0);
        }

        public void SetTutorialStatus(int value)
        {
            PlayerPrefs.SetInt("tutorial", value);
            PlayerPrefs.Save();
        }

        // to change game difficulty
        public GameDifficulty GetGameDifficulty()
        {
            // The difficulty is stored as the enum's int value, so renumbering GameDifficulty
            // members changes what saved prefs load as; normal is used when nothing is saved.
            return (GameDifficulty)PlayerPrefs.GetInt("gamedifficulty", (int)GameDifficulty.normal);
        }

        public void SetGameDifficulty(GameDifficulty gameDifficulty)
        {
            PlayerPrefs.SetInt("gamedifficulty", (int)gameDifficulty);
            PlayerPrefs.Save();
        }
    }
}
