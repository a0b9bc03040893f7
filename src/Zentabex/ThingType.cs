/*
 * Kinds of field thing, such as traps, chests, trees and doors.
 */
namespace Zentabex
{
    public enum ThingType
    {
        none,
        trap,
        chest,
        weapon,
        tree,
        rock,
        sign,
        shrine,
        npc,
        door
    }
}
