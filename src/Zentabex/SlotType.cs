/*
 * Three slot kinds; SlotScript uses one to pick its slot list.
 */
namespace Zentabex
{
    public enum SlotType
    {
        EquipmentSlot,
        MaterialSlot,
        InstantSlot
    }
}
