using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// A sign the player reads by walking into it. title and message are translation keys.
    /// </summary>
    public class Sign : FieldThing
    {
        public string title;
        public string message;

        // HUD
        public MessageHUD messageHUD;
        public Vector3 hudOffset;

        public void Notice(string title, string message)
        {
            string titleText = LanguageManager.Instance.GetTranslate(title);
            string messageText = LanguageManager.Instance.GetTranslate(message);

            // The HUD is made on the first read and shown again on later ones.
            if (messageHUD == null)
            {
                messageHUD = pm.pum.MakeMessageHUD(gameObject.transform, titleText, messageText, hudOffset, false);
            }
            else
            {
                messageHUD.UpdateMessageUI(titleText, messageText);
            }
        }
    }
}
