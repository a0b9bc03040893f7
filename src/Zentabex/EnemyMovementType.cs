/*
 * Two enemy movement kinds: stay and chase, with stay being 0.
 */
namespace Zentabex
{
    public enum EnemyMovementType
    {
        stay,
        chase
    }
}
