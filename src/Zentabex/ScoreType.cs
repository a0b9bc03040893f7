/*
 * Six labels for kinds of score, from kills to quests.
 */
namespace Zentabex
{
    public enum ScoreType
    {
        kill,
        combo,
        coin,
        craft,
        shrine,
        quest
    }
}
