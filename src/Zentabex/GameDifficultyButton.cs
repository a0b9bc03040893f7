/*
 * A button for choosing a game difficulty. Clicking it passes gameDifficulty to GameManager, and
 * SetGameDifficultyButtonBorder shows or hides its border image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class GameDifficultyButton : MonoBehaviour
    {
        public Image borderImage;
        public Button button;

        public GameDifficulty gameDifficulty;

        void Awake()
        {
            // gameDifficulty is read when the button is clicked, so changing it after Awake still
            // takes effect.
            this.button.onClick.AddListener(() => { GameManager.Instance.SetGameDifficulty(this.gameDifficulty); });
        }

        public void SetGameDifficultyButtonBorder(bool value)
        {
            if (value == true)
            {
                this.borderImage.enabled = true;
            }
            else
            {
                this.borderImage.enabled = false;
            }
        }
    }
}
