/*
 * Material item: an ItemModel with a MaterialType, which the full constructor sets after passing
 * the shared item values to the base.
 */
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class MaterialModel : ItemModel
    {
        public MaterialType materialType;

        public MaterialModel() { }
        public MaterialModel(ItemType itemType, ItemQuality itemQuality, int order, string itemId, string itemName, string itemDesc, string itemImage, int quantity, int value, int minDifficulty, int maxDifficulty, int price, int maxLevel, MaterialType materialType):
            base(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel)
        {
            this.materialType = materialType;
        }
    }
}
