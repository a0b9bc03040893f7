/*
 * Eighteen weapon kinds: bare fist, blades and hammers, ranged arms, then four staffs and four
 * wands.
 */
namespace Zentabex
{
    public enum WeaponType
    {
        fist,
        dagger,
        warhammer,
        broadsword,
        waraxe,
        longsword,
        spear,
        bow,
        crossbow,
        shotgun,
        staff_short,
        staff_long,
        staff_battle,
        staff_war,
        wand_burnt,
        wand_bone,
        wand_tomb,
        wand_ghost
    }
}
