/*
 * Four stage kinds, from the tutorial and town to boss stages.
 */
namespace Zentabex
{
    public enum StageType
    {
        tutorial,
        town,
        normal,
        boss
    }
}
