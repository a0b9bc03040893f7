/*
 * Runs the stage selection panel: a row of three difficulty buttons and a list of stage buttons
 * rebuilt for the chosen difficulty. Clicking a difficulty only records it in tempDifficulty and
 * redraws. The choice reaches GameManager and PlayerPrefs only when a stage button calls
 * SelectStageButton, which stores the start stage under startStagePref plus the difficulty number.
 * Init runs from Start and finds the MainManager, which OpenStagePanel, CloseStagePanel and
 * SelectStageButton all use. Closing the panel without picking a stage leaves GameManager's
 * difficulty unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Zentabex
{
    public class StagePanel : MonoBehaviour
    {
        private MainManager mam;
        public string startStagePref = "startstage";

        public Transform stageButtonWrapper;
        public StageButton stageButtonPrefab;

        public Button closeStagePanelButton;
        public Animator animator;

        public Button normalButton;
        public Button nightmareButton;
        public Button hellButton;

        public GameDifficulty tempDifficulty;

        public Text difficultyMessage;

        public Image nightmareLockImage;
        public Image hellLockImage;

        private void Awake()
        {
            
        }
        // Start is called before the first frame update
        public void Start()
        {
            Init();
        }

        private void Init()
        {
            // An object tagged MainManager must exist and carry a MainManager, or every later use
            // of mam fails.
            mam = GameObject.FindGameObjectWithTag("MainManager").GetComponent<MainManager>();

            // init difficulty
            GameDifficulty difficulty = GameManager.Instance.GetGameDifficulty();
            // Any other stored value selects nothing, and the stage list stays empty until a
            // difficulty button is clicked.
            if (difficulty == GameDifficulty.normal)
            {
                ProcessGameDifficultyButton(GameDifficulty.normal);
            }
            else if (difficulty == GameDifficulty.nightmare)
            {
                ProcessGameDifficultyButton(GameDifficulty.nightmare);
            }
            else if(difficulty == GameDifficulty.hell)
            {
                ProcessGameDifficultyButton(GameDifficulty.hell);
            }

            // These listeners are added once, because Init runs only from Start.
            this.normalButton.onClick.AddListener(() =>
            {
                ProcessGameDifficultyButton(GameDifficulty.normal);
            });

            this.nightmareButton.onClick.AddListener(() =>
            {
                ProcessGameDifficultyButton(GameDifficulty.nightmare);
            });

            this.hellButton.onClick.AddListener(() =>
            {
                ProcessGameDifficultyButton(GameDifficulty.hell);
            });

            // Unlocks follow stage 1's history: above 1 opens nightmare, and above 2 opens hell.
            // The lock images are only hidden here, so a locked button keeps whatever lock image
            // the scene gives it.
            if(RepositoryManager.Instance.GetStageHistory(1) > 1)
            {
                nightmareButton.interactable = true;
                nightmareLockImage.enabled = false;
            }
            else
            {
                nightmareButton.interactable = false;
            }

            if (RepositoryManager.Instance.GetStageHistory(1) > 2)
            {
                hellButton.interactable = true;
                hellLockImage.enabled = false;
            }
            else
            {
                hellButton.interactable = false;
            }

            this.closeStagePanelButton.onClick.AddListener(() =>
            {
                CloseStagePanel();
            });
        }

        private void ProcessGameDifficultyButton(GameDifficulty gameDifficulty)
        {
            // All three borders are cleared before the chosen one is set, so at most one stays
            // highlighted.
            tempDifficulty = gameDifficulty;
            this.normalButton.GetComponent<GameDifficultyButton>().SetGameDifficultyButtonBorder(false);
            this.nightmareButton.GetComponent<GameDifficultyButton>().SetGameDifficultyButtonBorder(false);
            this.hellButton.GetComponent<GameDifficultyButton>().SetGameDifficultyButtonBorder(false);

            if (gameDifficulty == GameDifficulty.normal)
            {
                this.normalButton.GetComponent<GameDifficultyButton>().SetGameDifficultyButtonBorder(true);

                difficultyMessage.text = LanguageManager.Instance.GetTranslate("ui_msg_normal");
            }
            else if (gameDifficulty == GameDifficulty.nightmare)
            {
                this.nightmareButton.GetComponent<GameDifficultyButton>().SetGameDifficultyButtonBorder(true);

                difficultyMessage.text = LanguageManager.Instance.GetTranslate("ui_msg_nightmare");
            }
            else if (gameDifficulty == GameDifficulty.hell)
            {
                this.hellButton.GetComponent<GameDifficultyButton>().SetGameDifficultyButtonBorder(true);
                difficultyMessage.text = LanguageManager.Instance.GetTranslate("ui_msg_hell");
            }


            MakeStageList(gameDifficulty);
            // The stage list follows the pending difficulty, but the start stage and the stage
            // button shown use GameManager's committed difficulty. Browsing another difficulty
            // therefore does not change them.
            int startStageNumber = PlayerPrefs.GetInt(startStagePref + ((int)GameManager.Instance.GetGameDifficulty()).ToString(), 1);
            mam.mum.UpdateStageButton(GameManager.Instance.GetGameDifficulty(), startStageNumber);
        }

        public void MakeStageList(GameDifficulty gameDifficulty)
        {
            // Destroy takes effect at the end of the frame, so the old buttons still sit under the
            // wrapper while the new ones are added.
            DestroyChildGameObject(this.stageButtonWrapper);
            List<StageModel> stageList = RepositoryManager.Instance.stageList;

            for (int i = 0; i < stageList.Count; i++)
            {
                // Town and tutorial stages never get a button.
                if(stageList[i].stageType == StageType.town || stageList[i].stageType == StageType.tutorial)
                {
                    continue;
                }
                StageButton stageButton = Instantiate(stageButtonPrefab, Vector3.zero, Quaternion.identity);
                stageButton.transform.SetParent(stageButtonWrapper);
                stageButton.transform.localPosition = Vector2.zero;
                stageButton.transform.localScale = Vector2.one;

                // A stage is playable when its recorded history is at least the difficulty's enum
                // value. For example, history 2 unlocks it for a difficulty valued 1 or 2, but not
                // 3, and StageButton then disables the locked ones.
                bool isStageComplete = RepositoryManager.Instance.GetStageHistory(stageList[i].stageNumber) >= (int)gameDifficulty;
                stageButton.Init(this, gameDifficulty, stageList[i].stageNumber, (stageList[i].stageType == StageType.boss), isStageComplete, RepositoryManager.Instance.GetColor(stageList[i].theme.ToString()));
            }
        }

        public void OpenStagePanel()
        {
            mam.mainSceneState = MainSceneState.difficulty;
            mam.mum.tapToPlayAnimator.SetTrigger("slideout");
            // Resetting tempDifficulty drops any difficulty browsed but not confirmed the last
            // time the panel was open.
            tempDifficulty = GameManager.Instance.GetGameDifficulty();
            ProcessGameDifficultyButton(GameManager.Instance.GetGameDifficulty());
            animator.SetTrigger("fadein");
        }

        public void CloseStagePanel()
        {
            Debug.Log("StagePanel.CloseStagePanel()");
            mam.mainSceneState = MainSceneState.home;
            mam.mum.tapToPlayAnimator.SetTrigger("slidein");
            animator.SetTrigger("fadeout");
        }

        public void SelectStageButton(StageButton stageButton)
        {
            // save difficulty here

            GameManager.Instance.SetGameDifficulty(tempDifficulty);

            int difficulty = (int)GameManager.Instance.GetGameDifficulty();

            PlayerPrefs.SetInt(startStagePref + difficulty.ToString(), stageButton.stageNumber);
            // PlayerPrefs.Save writes the choice to disk now, instead of waiting for the
            // application to quit.
            PlayerPrefs.Save();
            mam.startStageNumber = stageButton.stageNumber;
            mam.mum.UpdateStageButton(GameManager.Instance.GetGameDifficulty(), stageButton.stageNumber);
            CloseStagePanel();
        }

        public void DestroyChildGameObject(Transform parent)
        {
            List<GameObject> disposeList = new List<GameObject>();
            foreach (Transform child in parent)
            {
                disposeList.Add(child.gameObject);
            }
            disposeList.ForEach(child => Destroy(child));
        }
    }
}
