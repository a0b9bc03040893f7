/*
 * Fills one required-material row with the item's sprite, its translated name and a quantity
 * label.
 */
using UnityEngine;
using SYNONEX;
using UnityEngine.UI;

namespace Zentabex
{
    public class MaterialRequireScript : MonoBehaviour
    {
        public Image        materialImage;
        public Text         materialName;
        public Text         quantity;

        /// <summary>
        /// init
        /// </summary>
        public void Init(ItemModel itemData, int hasQuantity, int requiredQuantity)
        {
            materialImage.sprite    = SpriteManager.Instance.GetSprite(itemData.itemImage);
            materialName.text       = LanguageManager.Instance.GetTranslate(itemData.itemId);

            // A negative hasQuantity hides the owned count, and the label shows only the required
            // amount.
            if (hasQuantity < 0)
            {
                quantity.text       = requiredQuantity.ToString();
                return;
            }

            // Colors the owned count green with rich text when it covers the requirement and red
            // otherwise, so 2 of 5 shows a red 2 followed by /5.
            if (hasQuantity >= requiredQuantity)
                quantity.text       = "<color=#92CE3E>" + hasQuantity + "</color>/" + requiredQuantity;
            else
                quantity.text       = "<color=#CE3E3E>" + hasQuantity + "</color>/" + requiredQuantity;
        }
    }
}
