/*
 * Potion item: an ItemModel with a PotionType, which the full constructor sets after passing the
 * shared item values to the base constructor.
 */
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class PotionModel : ItemModel
    {
        public PotionType potionType;

        public PotionModel() { }
        public PotionModel(ItemType itemType, ItemQuality itemQuality, int order, string itemId, string itemName, string itemDesc, string itemImage, int quantity, int value, int minDifficulty, int maxDifficulty, int price, int maxLevel, PotionType potionType):
            base(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel)
        {
            this.potionType = potionType;
        }
    }
}
