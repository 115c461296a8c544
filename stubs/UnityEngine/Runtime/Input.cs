// Stand-in for UnityEngine.Input: keys, mouse buttons, mouse position and axes, as the host sets them for the coming frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Queue<Action> pending = new Queue<Action>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 position;
        static Vector3 lastPosition;
        static float scroll;
        static string typed = "";

        public static Vector3 mousePosition { get { return position; } }
        public static string inputString { get; private set; } = "";

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return held.Contains(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return down.Contains(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return up.Contains(KeyFromName(name)); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        /// <summary>
        /// Always false in this stub, whatever the name; Unity reads the virtual button set up in
        /// the Input Manager and throws an ArgumentException for a name that is not set up.
        /// </summary>
        public static bool GetButton(string name) { return false; }

        public static float GetAxis(string name)
        {
            float v;
            if (name == "Mouse X") return (position.x - lastPosition.x) * 0.1f;
            if (name == "Mouse Y") return (position.y - lastPosition.y) * 0.1f;
            if (name == "Mouse ScrollWheel") return scroll;
            // An axis name that was never set gives 0 here; Unity throws an ArgumentException for
            // an axis that is not set up in the Input Manager.
            return axes.TryGetValue(name, out v) ? v : 0f;
        }

        /// <summary>A key name as Unity's string overloads take it ("e", "left shift", "escape", "f5").</summary>
        public static KeyCode KeyFromName(string name)
        {
            string n = name.Replace(" ", "");
            if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
            if (n.StartsWith("[") && n.Length == 3 && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            KeyCode k;
            if (Enum.TryParse(n, true, out k)) return k;
            if (n.Equals("enter", StringComparison.OrdinalIgnoreCase)) return KeyCode.Return;
            if (n.Equals("ctrl", StringComparison.OrdinalIgnoreCase) || n.Equals("leftctrl", StringComparison.OrdinalIgnoreCase)) return KeyCode.LeftControl;
            if (n.Equals("rightctrl", StringComparison.OrdinalIgnoreCase)) return KeyCode.RightControl;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // ---- what the host does ----

        /// <summary>Presses the keys together in the next frame and lets them go in the frame after.</summary>
        public static void Press(params KeyCode[] keys)
        {
            pending.Enqueue(() => held.UnionWith(keys));
            pending.Enqueue(() => held.ExceptWith(keys));
        }

        /// <summary>Holds or lets go of a key from the next frame on.</summary>
        public static void Hold(KeyCode key, bool isHeld)
        {
            pending.Enqueue(() => { if (isHeld) held.Add(key); else held.Remove(key); });
        }

        /// <summary>Moves the mouse in the next frame.</summary>
        public static void MoveMouse(Vector3 to) { pending.Enqueue(() => position = to); }

        /// <summary>Sets the scroll wheel for the next frame.</summary>
        public static void Scroll(float amount) { pending.Enqueue(() => scroll = amount); }

        /// <summary>Types the text in the next frame, as a keyboard delivers it (inputString).</summary>
        public static void Type(string text) { pending.Enqueue(() => typed = text); }

        internal static void BeginFrame()
        {
            var before = new HashSet<KeyCode>(held);
            lastPosition = position;
            scroll = 0f;
            typed = "";
            if (pending.Count > 0) pending.Dequeue()();
            down = new HashSet<KeyCode>(held);
            down.ExceptWith(before);
            up = before;
            up.ExceptWith(held);
            var chars = new System.Text.StringBuilder();
            foreach (KeyCode k in down)
                if (k >= KeyCode.A && k <= KeyCode.Z || k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9 || k == KeyCode.Space) chars.Append((char)k);
            inputString = typed + chars;
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            pending.Clear();
            axes.Clear();
            position = lastPosition = Vector3.zero;
            scroll = 0f;
            typed = inputString = "";
        }
    }
}
