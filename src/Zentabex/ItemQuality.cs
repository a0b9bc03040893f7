/*
 * Three item quality tiers; normal is 0, the enum's default.
 */
namespace Zentabex
{
    public enum ItemQuality
    {
        normal,
        rare,
        unique
    }
}
