/*
 * Item categories; none is 0, the enum's default value.
 */
namespace Zentabex
{
    public enum ItemType
    {
        none,
        weapon,
        tool,
        armor,
        shield,
        helmet,
        potion,
        material,
        bomb
    }
}
