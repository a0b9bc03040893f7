/*
 * Holds one serializable inventory slot, storing the item's fields on the slot and also wrapping
 * them in an ItemModel, with durability counted down through ProcessDurability.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    [System.Serializable]
    public class Slot
    {
        public ItemModel itemData;
        public int slotIndex;
        public bool isEnabled;
        public ItemType itemType;
        public string itemId;
        public int quantity;
        public int durability;
        public bool isLocked;

        public Slot(int _index, bool _isEnabled, ItemType _itemType, string _itemId, string _itemName,string _itemDesc,int _quantity,int _durability)
        {
            slotIndex = _index;
            isEnabled = _isEnabled;
            itemType = _itemType;
            itemId = _itemId;
            quantity = _quantity;
            durability = _durability;

            // The item name and description are kept only here, not in a field of the slot.
            itemData = new ItemModel(_itemType, _itemId, _itemName, _itemDesc,_quantity, 0);

            // New slots always start unlocked, whatever the other arguments.
            isLocked = false;
        }

        public int ProcessDurability()
        {
            // There is no lower bound, so a slot at 0 returns -1 on the next call.
            durability--;
            return durability;
        }
    }
}
