// Stand-in for Standard Assets' CrossPlatformInputManager: virtual axes and buttons by name, set
// by the host and by on-screen controls (Joystick) and read by the game. Frames are counted with
// Time.frameCount: a button pressed while frame N is the last counted one reads as down during
// frame N + 1 only.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private sealed class VirtualButton
        {
            public bool held;
            public int pressedFrame = -10;
        }

        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, VirtualButton> buttons = new Dictionary<string, VirtualButton>();

        // 0 for an axis nothing has set.
        public static float GetAxis(string name)
        {
            return axes.TryGetValue(name, out float value) ? value : 0f;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static bool GetButton(string name)
        {
            return buttons.TryGetValue(name, out VirtualButton button) && button.held;
        }

        public static bool GetButtonDown(string name)
        {
            return buttons.TryGetValue(name, out VirtualButton button) && button.pressedFrame + 1 == Time.frameCount;
        }

        public static void SetButtonDown(string name)
        {
            if (!buttons.TryGetValue(name, out VirtualButton button))
            {
                button = new VirtualButton();
                buttons[name] = button;
            }
            if (!button.held)
            {
                button.held = true;
                button.pressedFrame = Time.frameCount;
            }
        }

        public static void SetButtonUp(string name)
        {
            if (buttons.TryGetValue(name, out VirtualButton button))
            {
                button.held = false;
            }
        }
    }
}
