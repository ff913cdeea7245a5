// A plain stand-in for Unity's Standard Assets, not the package itself: only the members that src/
// calls.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, int> pressed = new Dictionary<string, int>();

        public static void SetButtonDown (string name)
        {
            pressed[name] = Time.frameCount;
        }

        // Nothing reads a held button, so a release changes nothing.
        public static void SetButtonUp (string name)
        {
        }

        // True in the frame after the press, so a down and up in one frame is a one-shot press.
        public static bool GetButtonDown (string name)
        {
            return pressed.TryGetValue(name, out int frame) && frame == Time.frameCount - 1;
        }
    }
}
