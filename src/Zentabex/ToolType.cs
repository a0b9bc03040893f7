/*
 * The three tool kinds, starting with the bare hand.
 */
namespace Zentabex
{
    public enum ToolType
    {
        hand,
        axe,
        pickaxe
    }
}
