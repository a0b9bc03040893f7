/*
 * Enemy weapon kinds; none is 0, the enum's default.
 */
namespace Zentabex
{
    public enum EnemyWeaponType
    {
        none,
        fist,
        spear,
        bow,
        firebreath,
        longsword
    }
}
