// Stand-in for Unity's UnityEngine.GUI, GUILayout, Event and EventType: nothing is drawn and no OnGUI pass runs.
using System;

// Controls report no interaction: buttons return false, text fields their text, windows their rect.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Ignore = 11,
        Used = 12
    }

    /// <summary>The GUI event being processed; outside an OnGUI pass, a layout event with no key.</summary>
    public sealed class Event
    {
        private static Event _current = new Event();

        public Event()
        {
            type = EventType.Layout;
        }

        public static Event current
        {
            // This is never null here, whereas Unity gives null outside an OnGUI call.
            get { return _current; }
            set { _current = value ?? new Event(); }
        }

        public EventType type { get; set; }

        public KeyCode keyCode { get; set; }

        public char character { get; set; }

        public Vector2 mousePosition { get; set; }

        public void Use()
        {
            type = EventType.Used;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string Kind;
        internal readonly object Value;

        internal GUILayoutOption(string kind, object value)
        {
            Kind = kind;
            Value = value;
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;

        public static bool enabled { get; set; } = true;

        public static void DragWindow()
        {
        }

        public static void DragWindow(Rect position)
        {
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption("Width", width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption("Height", height);
        }

        public static GUILayoutOption ExpandWidth(bool expand)
        {
            return new GUILayoutOption("ExpandWidth", expand);
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return text;
        }

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            return text != null && maxLength >= 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        public static void Space(float pixels)
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            // The window function is never called here, so the window's own controls do not run,
            // whereas Unity calls it on each GUI pass.
            return screenRect;
        }
    }
}
