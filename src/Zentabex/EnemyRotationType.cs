/*
 * Two enemy rotation kinds: none, or toPlayer, with none being 0.
 */
namespace Zentabex
{
    public enum EnemyRotationType
    {
        none,
        toPlayer
    }
}
