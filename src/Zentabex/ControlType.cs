/*
 * The control schemes a ControlButton saves through GameManager.SetControlTypeToPref.
 */
namespace Zentabex
{
    public enum ControlType
    {
        swipe,
        swipe1,
        swipe2,
        dpad,
        fourswipe
    }
}
