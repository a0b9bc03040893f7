/*
 * A field object that adds to the shrine quest and lights up on its first interaction only. Later
 * calls do nothing.
 */
using UnityEngine;

namespace Zentabex
{
    public class Shrine : FieldThing
    {
        public bool isInteracted;

        public Light light;

        public void Interaction(bool withScore)
        {
            if (!this.isInteracted)
            {
                this.isInteracted = true;

                QuestManager.Instance.AddQuestValue("shrine");

                this.light.gameObject.SetActive(true);
                if (withScore)
                {
                    SoundManager.Instance.Play("shrine");
                    // The score is the difficulty's enum value times 30, so a value of 2 gives 60.
                    // It is shown as a floating message, added to the score, and then pushed to
                    // the score UI.
                    int score = (int)GameManager.Instance.GetGameDifficulty() * 30;
                    pm.pum.MakeCanvasMessageHud(
                        this.gameObject.transform,
                        "+" + score.ToString(),
                        Color.black,
                        Vector3.zero
                    );
                    ScoreManager.Instance.AddScore(score, ScoreType.shrine);
                    pm.pum.UpdateScoreUI(ScoreManager.Instance.GetScore());
                }
            }
        }
    }
}
