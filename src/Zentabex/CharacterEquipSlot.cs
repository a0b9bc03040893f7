/*
 * Shows one equipment slot. A non-empty item id hides the mask, loads the item's sprite through
 * its repository entry and shows the player's level for that item. An empty id shows the mask and
 * hides the item and level. The id must not be null, because Equals is called on it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class CharacterEquipSlot : MonoBehaviour
    {
        public Image maskImage, itemImage;
        public GameObject itemLevelPanel;
        public Text itemLevelText;
        
        public void Init(string itemId)
        {
            if(!itemId.Equals(string.Empty))
            {
                maskImage.enabled = false;
                ItemModel itemData = RepositoryManager.Instance.itemDictionary[itemId];
                itemImage.sprite = SpriteManager.Instance.GetSprite(itemData.itemImage);
                itemImage.enabled = true;
                itemLevelPanel.SetActive(true);
                itemLevelText.text = RepositoryManager.Instance.GetPlayerItemLevel(itemId).ToString();
            }
            else
            {
                maskImage.enabled = true;
                itemImage.enabled = false;
                itemLevelPanel.SetActive(false);
            }
        }
    }
}
