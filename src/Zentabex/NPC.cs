using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// A villager who turns to the player and says its line on the first talk only.
    /// </summary>
    public class NPC : FieldThing
    {
        public bool isInteracted;
        // translation key of its line
        public string message;

        // HUD
        public MessageHUD messageHUD;
        public Vector3 hudOffset;

        /// <summary>
        /// The player walks into the NPC, so the NPC turns the opposite way to face them.
        /// </summary>
        public void FaceToPlayer(Direction playerDirection)
        {
            if (playerDirection == Direction.Up)
            {
                SetDirection(Direction.Down);
            }
            else if (playerDirection == Direction.Right)
            {
                SetDirection(Direction.Left);
            }
            else if (playerDirection == Direction.Down)
            {
                SetDirection(Direction.Up);
            }
            else if (playerDirection == Direction.Left)
            {
                SetDirection(Direction.Right);
            }
        }

        public void Interaction()
        {
            if (!isInteracted)
            {
                isInteracted = true;
                messageHUD = pm.pum.MakeMessageHUD(gameObject.transform, string.Empty, LanguageManager.Instance.GetTranslate(message), hudOffset, false);
            }
        }
    }
}
