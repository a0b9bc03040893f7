// Stand-in for UnityEngine's Input and KeyCode: keys and mouse button 0 are fed by the host;
// a press or release counts only on the frame after the host reports it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space = 32,
        Escape = 27,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();
        static bool mouseDown;
        static int mouseFrame = -1;

        static Input()
        {
            EngineHost.Resetting += () =>
            {
                keyFrames.Clear();
                mouseDown = false;
                mouseFrame = -1;
                mousePosition = Vector3.zero;
            };
        }

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown && mouseFrame == Time.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !mouseDown && mouseFrame == Time.frameCount;
        }

        /// <summary>Host: the key reads as pressed during the next frame only.</summary>
        public static void HostKeyDown(KeyCode key)
        {
            keyFrames[key] = Time.frameCount + 1;
        }

        /// <summary>Host: button 0 is down or up at this position from the next frame on.</summary>
        public static void HostMouse(bool down, Vector3 position)
        {
            mousePosition = position;
            if (down != mouseDown)
            {
                mouseDown = down;
                mouseFrame = Time.frameCount + 1;
            }
        }
    }
}
