/*
 * Enemy attack kinds; normal is the only member.
 */
namespace Zentabex
{
    public enum EnemyAttackType
    {
        normal
    }
}
