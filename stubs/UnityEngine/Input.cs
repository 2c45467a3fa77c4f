// Stand-in for the Unity engine (not Unity's code): Input, fed by Host from a key script or a test.
// GetAxis gives the raw -1, 0 or 1 of the arrow keys.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> before = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && before.Contains(key); }
        public static bool anyKeyDown { get { return !before.IsSupersetOf(held); } }

        public static float GetAxis(string axis)
        {
            if (axis == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
            if (axis == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
            return 0f;
        }
    }
}
