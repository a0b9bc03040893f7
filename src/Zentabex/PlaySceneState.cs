/*
 * Four play-scene states, numbered home 0, pause 1, craft 2, item 3.
 */
namespace Zentabex
{
    public enum PlaySceneState
    {
        home,
        pause,
        craft,
        item
    }
}
