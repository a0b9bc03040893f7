/*
 * Five attack speeds, ordered from veryfast to veryslow, underlying values 0 to 4.
 */
namespace Zentabex
{
    public enum AttackSpeed
    {
        veryfast,
        fast,
        normal,
        slow,
        veryslow
    }
}
