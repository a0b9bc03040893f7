using UnityEngine;

namespace Zentabex
{
    public class SlotScript : MonoBehaviour
    {
        public void SetButtonEnable(bool isEnable)
        {
            throw new System.NotImplementedException();
        }

        public void SetItemImage(string itemId)
        {
            throw new System.NotImplementedException();
        }

        public void SetSlotComponent(ItemType itemType, int durability, int quantity)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateDurabilitySlider()
        {
            throw new System.NotImplementedException();
        }

        public void UpdateQuantityText(Slot slot)
        {
            throw new System.NotImplementedException();
        }
    }
}
