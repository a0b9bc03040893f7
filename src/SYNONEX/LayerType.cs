/*
 * The two layer kinds, a tile layer and an object group.
 */
namespace SYNONEX
{
    public enum LayerType
    {
        tilelayer,
        objectgroup
    }
}
