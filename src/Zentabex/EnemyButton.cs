/*
 * Sets up one bestiary entry from an enemy record and its star count, hiding the portrait and name
 * of unmet enemies. Clicks go to the owning panel, which does the selecting. The border marks the
 * selected entry and starts off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    /// <summary>
    /// One bestiary entry. An enemy never met (history 0) stays locked and cannot be selected.
    /// </summary>
    public class EnemyButton : MonoBehaviour
    {
        public EnemyModel enemyData;

        public Button button;
        public Image enemyImage;
        public Image lockImage;
        public Image borderImage;
        public Text enemyNameText;
        public Image[] starImages;

        public void Init(EnemyPanel enemyPanel, EnemyModel enemyData, int historyStars)
        {
            this.enemyData = enemyData;

            bool isFound = historyStars > 0;
            enemyImage.sprite = SpriteManager.Instance.GetSprite("enemy_" + enemyData.enemyId);
            enemyImage.enabled = isFound;
            lockImage.enabled = !isFound;
            enemyNameText.text = isFound ? enemyData.enemyName : "???";
            button.interactable = isFound;

            // one star per difficulty the enemy was met at
            for (int i = 0; i < starImages.Length; i++)
            {
                // For example, historyStars 2 lights stars 0 and 1; any count at or above the
                // array length lights every star.
                starImages[i].enabled = i < historyStars;
            }

            SetEnemyButtonActive(false);

            // The lambda captures this button, so the panel receives the entry itself rather than
            // its enemy record.
            button.onClick.AddListener(() =>
            {
                enemyPanel.SelectEnemyButton(this);
            });
        }

        public void SetEnemyButtonActive(bool isActive)
        {
            borderImage.enabled = isActive;
        }
    }
}
