// Stand-in for Unity's UnityEngine.Input and KeyCode: keys and clicks come from the start program's typed commands.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        S = 115,
        W = 119,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        F12 = 293,
        LeftShift = 304,
        LeftControl = 306,
        Mouse0 = 323,
        Mouse1 = 324
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> ReleaseNext = new HashSet<KeyCode>();

        /// <summary>The object the pointer is over (the player's click and drag set it); raycasts hit its collider.</summary>
        internal static GameObject PointerTarget;

        public static Vector3 mousePosition { get; internal set; }

        public static bool anyKeyDown
        {
            get { return Down.Count > 0; }
        }

        public static bool anyKey
        {
            get { return Held.Count > 0; }
        }

        public static bool touchSupported
        {
            get { return false; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static string inputString { get; internal set; } = "";

        public static bool GetKeyDown(KeyCode key)
        {
            return Down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return Held.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Up.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Down.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButton(int button)
        {
            return Held.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Up.Contains(KeyCode.Mouse0 + button);
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        /// <summary>Presses a key (or mouse button) this frame; with release it goes up on the next frame.</summary>
        public static void Press(KeyCode key, bool release)
        {
            Down.Add(key);
            Held.Add(key);
            if (release)
            {
                ReleaseNext.Add(key);
            }
        }

        public static void Release(KeyCode key)
        {
            Held.Remove(key);
            Up.Add(key);
        }

        /// <summary>Puts the pointer over an object (null: over nothing); the mouse is then at the object's screen point
        /// (its world position seen by a camera at the origin, as the stand-in Camera maps them).</summary>
        public static void PointAt(GameObject target)
        {
            PointerTarget = target;
            if (target != null)
            {
                Vector3 world = target.transform.position;
                mousePosition = new Vector3(world.x + Screen.width / 2f, world.y + Screen.height / 2f, 0f);
            }
        }

        internal static void EndFrame()
        {
            Down.Clear();
            Up.Clear();
            inputString = "";
            foreach (KeyCode key in ReleaseNext)
            {
                Held.Remove(key);
                Up.Add(key);
            }
            ReleaseNext.Clear();
        }

        internal static void Reset()
        {
            Down.Clear();
            Held.Clear();
            Up.Clear();
            ReleaseNext.Clear();
            PointerTarget = null;
            mousePosition = Vector3.zero;
        }
    }
}
