/*
 * A single-value enum: normal is its only member, with value 0.
 */
namespace Zentabex
{
    public enum MaterialType
    {
        normal
    }
}
