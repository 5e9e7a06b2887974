// Stand-in for Unity's engine: Screen, Input, Event and the immediate-mode GUI. The host sets the
// screen size and the mouse and keys; every GUI call of a frame is recorded so it can show them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here, so the host can choose the screen size; in Unity both
        /// are read-only.
        /// </summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }

    public static class Input
    {
        static Vector3 mouse;
        static bool held, wasHeld, down, up;
        static readonly Queue<char> typed = new();
        static readonly Dictionary<string, float> axes = new();
        internal static char key;

        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 is simulated: for any other button, down and up are always false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        /// <summary>
        /// An axis the host never set reads as 0; Unity throws an ArgumentException for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;

        // Host side: pixels from the bottom left; the button as held from the next frame on; one
        // typed key per frame.
        public static void SetMouse(float x, float y) => mouse = new Vector3(x, y, 0f);
        public static void SetButton(bool isDown) => held = isDown;
        public static void TypeChar(char c) => typed.Enqueue(c);
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            wasHeld = held;
            key = typed.Count > 0 ? typed.Dequeue() : '\0';
        }

        internal static void Reset()
        {
            mouse = default;
            held = wasHeld = down = up = false;
            key = '\0';
            typed.Clear();
            axes.Clear();
        }
    }

    public enum EventType { MouseDown, MouseUp, KeyDown, Repaint }

    public class Event
    {
        public EventType type = EventType.Repaint;
        public char character;
        public static Event current { get; internal set; } = new Event();
    }

    [System.Serializable]
    public class GUIStyleState
    {
        public Texture2D background;
    }

    [System.Serializable]
    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new(), hover = new();
    }

    public static class GUI
    {
        public class Call
        {
            public string Kind, Text;
            public Rect Rect;
            public float Alpha;
        }

        public static List<Call> Calls { get; } = new();
        public static Color color = Color.white;
        public static int depth;
        static readonly Stack<Vector2> groups = new();
        static Vector2 offset;
        internal static float layoutY;

        public static bool Button(Rect position, string text, GUIStyle style) =>
            Record("Button", position, text, style) && Input.GetMouseButtonUp(0);

        public static void Box(Rect position, string text, GUIStyle style) => Record("Box", position, text, style);
        public static void Box(Rect position, Texture image) => Record("Box", position, image);
        public static void Label(Rect position, Texture image) => Record("Label", position, image);

        public static void BeginGroup(Rect position)
        {
            groups.Push(offset);
            offset = new Vector2(offset.x + position.x, offset.y + position.y);
        }

        public static void EndGroup() => offset = groups.Count > 0 ? groups.Pop() : default;

        // Records the call with its screen rect; true when the mouse is inside that rect.
        internal static bool Record(string kind, Rect position, string text, GUIStyle style = null)
        {
            var r = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
            var m = Input.mousePosition;
            float my = Screen.height - m.y;
            bool inside = m.x >= r.x && m.x < r.x + r.width && my >= r.y && my < r.y + r.height;
            if (string.IsNullOrEmpty(text) && style != null)
                text = (inside && style.hover.background is not null ? style.hover.background : style.normal.background)?.name;
            Calls.Add(new Call { Kind = kind, Rect = r, Text = text ?? "", Alpha = color.a });
            return inside;
        }

        static void Record(string kind, Rect position, Texture image) => Record(kind, position, image?.name);

        internal static void BeginFrame()
        {
            Reset();
            Event.current = new Event
            {
                type = Input.key != '\0' ? EventType.KeyDown : Input.GetMouseButtonDown(0) ? EventType.MouseDown
                    : Input.GetMouseButtonUp(0) ? EventType.MouseUp : EventType.Repaint,
                character = Input.key,
            };
        }

        internal static void Reset()
        {
            Calls.Clear();
            color = Color.white;
            depth = 0;
            groups.Clear();
            offset = default;
            layoutY = 0f;
            Event.current = new Event();
        }
    }

    public static class GUILayout
    {
        // Lays labels out one under another from the top left, a line of 20 pixels each.
        public static void Label(string text)
        {
            // The size is estimated at 8 pixels per character and 20 pixels per line; Unity
            // measures the text with the label style.
            GUI.Record("Label", new Rect(0f, GUI.layoutY, 8f * text.Length, 20f), text);
            GUI.layoutY += 20f;
        }
    }
}
