/*
 * Tool item: an ItemModel with a ToolType, which the full constructor sets after passing the
 * shared item values to the base constructor.
 */
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class ToolModel : ItemModel
    {
        public ToolType toolType;
        
        public ToolModel() { }

        public ToolModel(ItemType itemType, ItemQuality itemQuality, int order, string itemId, string itemName, string itemDesc, string itemImage, int quantity, int value, int minDifficulty, int maxDifficulty, int price, int maxLevel, ToolType toolType)  :
            base(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel)
        {
            this.toolType = toolType;
        }

    }
}
