/*
 * Main scene states; opening is 0, the enum's default.
 */
namespace Zentabex
{
    public enum MainSceneState
    {
        opening,
        home,
        setting,
        character,
        difficulty,
        monster,
        upgrade,
        doonarebirth
    }
}
