/*
 * Drives the enemy list panel in the main scene. Opening it sets the main scene state to monster,
 * slides out the tap-to-play prompt, and rebuilds one EnemyButton for each enemy in the
 * repository, sorted by order. It also shows a placeholder model and hides the info text.
 * Selecting a button highlights only that button, writes the enemy's stats and swaps the
 * placeholder for a disabled copy of the enemy's prefab. Closing restores the home state and
 * reverses both animations.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Zentabex
{
    public class EnemyPanel : MonoBehaviour
    {
        // Reference Variables
        private MainManager mam;

        public Transform enemyButtonWrapper;
        public EnemyButton enemyButtonPrefab;
        public Button closeEnemyPanelButton;
        public Animator animator;

        public List<EnemyButton> enemyButtonList = new List<EnemyButton>();


        public Text enemyInfoText;
        public GameObject infoPlaceHolder;

        public Transform enemyWrapper;
        public GameObject questionPrefab;

        public Text enemyFoundStatus;
        public Text enemyStarStatus;

        void Awake()
        {
            // Wiring the close button before mam is found is harmless, because the listener only
            // reads mam when clicked, after Awake has finished.
            Init();

            this.mam = GameObject.FindGameObjectWithTag("MainManager").GetComponent<MainManager>();
        }

        void Init()
        {
            this.closeEnemyPanelButton.onClick.AddListener(() => { this.CloseEnemyPanel(); });
        }

        public void OpenEnemyPanel()
        {
            this.mam.mainSceneState = MainSceneState.monster;

            this.mam.mum.tapToPlayAnimator.SetTrigger("slideout");

            this.MakeEnemyList();
            // The placeholder model stays until a button is selected.
            this.SpawnQuestion();

            // The info text is cleared and hidden while the placeholder is shown. UpdateEnemyInfo
            // flips both back.
            this.enemyInfoText.text = string.Empty;
            this.animator.SetTrigger("fadein");
            this.enemyInfoText.gameObject.SetActive(false);
            this.infoPlaceHolder.SetActive(true);
        }

        public void CloseEnemyPanel()
        {
            this.mam.mainSceneState = MainSceneState.home;
            this.mam.mum.tapToPlayAnimator.SetTrigger("slidein");
            this.animator.SetTrigger("fadeout");
        }

        public void SelectEnemyButton(EnemyButton enemyButton)
        {
            // Every button is switched off first and only the chosen one switched on, so at most
            // one button in the list is highlighted.
            for (int i = 0; i < this.enemyButtonList.Count; i++)
            {
                this.enemyButtonList[i].SetEnemyButtonActive(false);
            }

            enemyButton.SetEnemyButtonActive(true);

            this.UpdateEnemyInfo(enemyButton.enemyData);
        }

        public void MakeEnemyList()
        {
            // Clearing and destroying the old buttons keeps reopened panels from piling up
            // duplicates. Destroy is deferred, so the old buttons stay children until the end of
            // the frame.
            this.enemyButtonList.Clear();
            this.DestroyChildGameObject(this.enemyButtonWrapper);

            // Ascending by order. OrderBy is stable, so enemies with equal order keep their
            // repository order.
            List<EnemyModel> enemyOrderedList = RepositoryManager.Instance.enemyList.OrderBy(item => item.order).ToList();

            int foundEnemyCount = 0;
            int getEnemyStar = 0;
            for (int i = 0; i < enemyOrderedList.Count; i++)
            {
                EnemyButton newEnemyButton = Instantiate(this.enemyButtonPrefab, Vector3.zero, Quaternion.identity);
                newEnemyButton.transform.SetParent(this.enemyButtonWrapper);
                // SetParent keeps the world position by default, so the local position and scale
                // are reset to sit the button inside the wrapper.
                newEnemyButton.transform.localPosition = Vector2.zero;
                newEnemyButton.transform.localScale = Vector2.one;
                newEnemyButton.Init(this, enemyOrderedList[i], RepositoryManager.Instance.GetEnemyHistory(enemyOrderedList[i].enemyId));

                // A history above zero counts the enemy as found and adds that value to the star
                // total. For example, histories 3, 0 and 1 give two found and four stars.
                if (RepositoryManager.Instance.GetEnemyHistory(enemyOrderedList[i].enemyId) > 0)
                {
                    foundEnemyCount += 1;
                    getEnemyStar += RepositoryManager.Instance.GetEnemyHistory(enemyOrderedList[i].enemyId);
                }

                this.enemyButtonList.Add(newEnemyButton);
            }

            // The maximum star total allows three stars for each enemy, so 10 enemies give 30.
            this.UpdateEnemyStatistics(enemyOrderedList.Count, foundEnemyCount, enemyOrderedList.Count * 3, getEnemyStar);
        }

        void UpdateEnemyInfo(EnemyModel enemyData)
        {
            Debug.Log($"UpdateEnemyInfo({enemyData.enemyId})");

            // The text is rebuilt on every selection: the first line assigns and the following
            // lines append.
            this.enemyInfoText.text = "Hp - " + enemyData.hp + "\n";
            this.enemyInfoText.text += "Attack - " + enemyData.attack + "\n";
            this.enemyInfoText.text += "Defense - " + enemyData.defense + "\n";
            this.enemyInfoText.text += "Sight - " + enemyData.sight + "\n";
            this.enemyInfoText.text += "Reward - " + enemyData.rewardRatio + "%\n";

            this.enemyInfoText.text += "Movement - " + enemyData.movementType.ToString() + "\n";
            this.enemyInfoText.text += "Weapon - " + enemyData.weaponType.ToString() + "\n";
            // This line reports isKnockBackAttack, not isKnockBackable.
            this.enemyInfoText.text += "KnockBack - " + (enemyData.isKnockBackAttack ? "Yes" : "No") + "\n";
            this.enemyInfoText.text += "Shield - " + (enemyData.hasShield ? "Yes" : "No");

            this.enemyInfoText.gameObject.SetActive(true);
            this.infoPlaceHolder.SetActive(false);

            this.SpawnEnemy(enemyData.enemyId);
        }

        void SpawnEnemy(string enemyId)
        {
            // Clearing the wrapper first leaves only one displayed model, once the deferred
            // destroy completes.
            this.DestroyChildGameObject(this.enemyWrapper);

            // The dictionary indexer throws KeyNotFoundException if this enemy ID has no prefab.
            GameObject enemyPrefab = RepositoryManager.Instance.enemyPrefabDictionary[enemyId];
            GameObject newObject = Instantiate(enemyPrefab, Vector3.zero, Quaternion.identity);
            newObject.transform.SetParent(this.enemyWrapper);
            newObject.transform.localPosition = Vector3.zero;
            newObject.transform.localRotation = Quaternion.identity;

            Enemy enemy = newObject.GetComponent<Enemy>();
            // Disabling right after Instantiate stops its Update and delays its Start while it is
            // only displayed. Its Awake and OnEnable have already run.
            enemy.enabled = false;
        }

        void SpawnQuestion()
        {
            this.DestroyChildGameObject(this.enemyWrapper);

            GameObject newObject = Instantiate(this.questionPrefab, Vector3.zero, Quaternion.identity);
            newObject.transform.SetParent(this.enemyWrapper);
            newObject.transform.localPosition = Vector3.zero;
            newObject.transform.localRotation = Quaternion.identity;
        }

        public void UpdateEnemyStatistics(int enemyCount, int foundEnemyCount, int totalEnemyStar, int getEnemyStar)
        {
            // Percentages are computed in float and then truncated by the int cast. For example, 2
            // of 3 found gives 66%.
            this.enemyFoundStatus.text = string.Format("Monster Found {0}/{1} ({2}%)", foundEnemyCount, enemyCount, (int)((100f * foundEnemyCount) / enemyCount));
            this.enemyStarStatus.text = string.Format("Monster Star {0}/{1} ({2}%)", getEnemyStar, totalEnemyStar, (int)((100f * getEnemyStar) / totalEnemyStar));

            // The achievement is reported every time the list is rebuilt with all enemies found,
            // not only the first time.
            if (enemyCount == foundEnemyCount)
            {
                GPGSManager.Instance.Achievement("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f);
            }
        }

        // Destroy all child inside parent
        public void DestroyChildGameObject(Transform parent)
        {
            // Children are gathered before destroying. Destroy is deferred, so the parent still
            // lists them until the end of the frame.
            List<GameObject> destroyList = new List<GameObject>();
            foreach (Transform child in parent)
            {
                destroyList.Add(child.gameObject);
            }

            destroyList.ForEach(child => Destroy(child));
        }
    }
}
