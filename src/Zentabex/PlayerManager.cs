using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    public class PlayerManager : MonoBehaviour
    {
        public Player player;
        public bool isPlayerDead;

        public List<Slot> equipmentSlots;
        public List<Slot> materialSlots;
        public List<Slot> instantSlots;

        public int weaponSlotIndex = 0;
        public int toolSlotIndex = 1;
        public int armorSlotIndex = 2;
        public int shieldSlotIndex = 3;
        public int helmetSlotIndex = 4;

        public Slot weaponSlot { get { return equipmentSlots[weaponSlotIndex]; } }
        public Slot toolSlot { get { return equipmentSlots[toolSlotIndex]; } }
        public Slot armorSlot { get { return equipmentSlots[armorSlotIndex]; } }
        public Slot shieldSlot { get { return equipmentSlots[shieldSlotIndex]; } }
        public Slot helmetSlot { get { return equipmentSlots[helmetSlotIndex]; } }

        public void SpawnPlayer(MapNode mapNode, CharacterModel characterData)
        {
            throw new System.NotImplementedException();
        }

        public void SetDefaultHelmetToPlayer()
        {
            throw new System.NotImplementedException();
        }

        public void SetWeaponOrToolToPlayer(ItemModel item)
        {
            throw new System.NotImplementedException();
        }

        public void SetArmorToPlayer(ItemModel item)
        {
            throw new System.NotImplementedException();
        }

        public void SetShieldToPlayer(ItemModel item)
        {
            throw new System.NotImplementedException();
        }

        public void SetHelmetToPlayer(ItemModel item)
        {
            throw new System.NotImplementedException();
        }

        public void ClearWeaponOrToolFromPlayer()
        {
            throw new System.NotImplementedException();
        }

        public void ClearArmorFromPlayer()
        {
            throw new System.NotImplementedException();
        }

        public void ClearShieldFromPlayer()
        {
            throw new System.NotImplementedException();
        }

        public void ClearHelmetFromPlayer(bool restoreDefault)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateAttackGrid()
        {
            throw new System.NotImplementedException();
        }

        public void SetAttackGridActive(bool isActive)
        {
            throw new System.NotImplementedException();
        }

        public void SetAttackGridPosition(MapNode mapNode, Direction direction)
        {
            throw new System.NotImplementedException();
        }

        public bool GiveItemToPlayer(ItemModel item, int durability, int quantity)
        {
            throw new System.NotImplementedException();
        }

        public void BreakItemInSlot(int equipIndex)
        {
            throw new System.NotImplementedException();
        }

        public void PutDownItemFromSlot(SlotType slotType, int index, bool isDiscard)
        {
            throw new System.NotImplementedException();
        }

        public void ToggleSlotLock(SlotType slotType, int index)
        {
            throw new System.NotImplementedException();
        }

        public void ContinueGame()
        {
            throw new System.NotImplementedException();
        }
    }
}
