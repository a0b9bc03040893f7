using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Zentabex
{
    public class StageButton : MonoBehaviour
    {
        public int stageNumber;

        public Button button;
        public Text stageNumberText;
        public Image crownImage;
        public Image lockImage;
        public Image borderImage;

        /// <summary>
        /// Init only turns the crown, lock and border on and the button off. It never resets them,
        /// so it expects a fresh prefab instance.
        /// </summary>
        public void Init(StagePanel stagePanel, GameDifficulty gameDifficulty, int stageNumber, bool isBossStage, bool isStageComplete, Color buttonColor)
        {
            this.stageNumber = stageNumber;

            this.stageNumberText.text = stageNumber.ToString();

            if (isBossStage)
            {
                this.crownImage.enabled = true;
            }

            if (!isStageComplete)
            {
                this.lockImage.enabled = true;
                this.button.interactable = false;
            }

            this.button.image.color = buttonColor;


            // load
            // The border marks the saved start stage for the difficulty passed in, not the game's
            // current difficulty. The key is startStagePref plus that number, for example
            // "startstage2". It falls back to stage 1.
            if (PlayerPrefs.GetInt(stagePanel.startStagePref + ((int)gameDifficulty).ToString(), 1) == stageNumber)
            {
                this.borderImage.enabled = true;
            }

            this.button.onClick.AddListener(() =>
            {
                stagePanel.SelectStageButton(this);
            });
        }
    }
}
