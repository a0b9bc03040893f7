/*
 * Contract for whatever takes damage with a direction, a knockback flag and a source.
 */
namespace Zentabex
{
    public interface IDamageable
    {
        void TakeDamage(int damage, Direction direction, bool isKnockBack, string from);
    }
}
