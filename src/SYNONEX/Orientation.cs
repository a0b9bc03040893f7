/*
 * An orientation enum whose only value is orthogonal.
 */
namespace SYNONEX
{
    public enum Orientation
    {
        orthogonal
    }
}
