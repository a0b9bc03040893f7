/*
 * Enum of potion kinds; potion item rows name one in subType.
 */
namespace Zentabex
{
    public enum PotionType
    {
        hp
    }
}
