/*
 * Bomb item model: a serializable ItemModel subclass with no fields of its own, built either empty
 * or by passing the shared item values to the base constructor.
 */
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class BombModel : ItemModel
    {
        public BombModel() { }
        public BombModel(ItemType itemType, ItemQuality itemQuality, int order, string itemId, string itemName, string itemDesc, string itemImage, int quantity, int value, int minDifficulty, int maxDifficulty, int price, int maxLevel) :
            base(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel)
        {

        }
    }
}
