/*
 * Touch gestures: a swipe in each of four directions, or a tap.
 */
namespace Zentabex
{
    public enum TouchInput
    {
        SwipeUp,
        SwipeRight,
        SwipeDown,
        SwipeLeft,
        Tap
    }
}
