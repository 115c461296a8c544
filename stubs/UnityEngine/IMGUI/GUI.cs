// Stand-in for UnityEngine.GUI (IMGUI): nothing is drawn; controls answer what the host pressed or typed during the pass.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static partial class GUI
    {
        static readonly Dictionary<string, string> entries = new Dictionary<string, string>();
        static readonly List<string> shown = new List<string>();
        static string lastLabel;

        /// <summary>The host's `gui TEXT [VALUE]`: the control (or native dialog) shown with that text is pressed, or answers VALUE.
        /// The entry waits until a control or dialog with that text takes it.</summary>
        public static void Enter(string text, string value) { entries[text] = value; }

        /// <summary>Takes the host's entry for that text, if there is one.</summary>
        public static bool TakeEntry(string text, out string value)
        {
            if (text != null && entries.TryGetValue(text, out value))
            {
                entries.Remove(text);
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>What the last OnGUI pass showed, in order: labels, area titles, button and toggle texts, text field contents.</summary>
        public static IReadOnlyList<string> shownTexts { get { return shown; } }

        public static GUISkin skin { get; set; }
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static int depth { get; set; }
        public static bool enabled { get; set; } = true;

        internal static void BeginPass()
        {
            shown.Clear();
            lastLabel = null;
            color = Color.white;
            matrix = Matrix4x4.identity;
            enabled = true;
        }

        internal static void EndPass() { lastLabel = null; }
        internal static void ResetEntries() { entries.Clear(); }

        // Entry rule: a button/toggle takes the entry named by its text; a text field/slider the one named by its current text/value, else by the label shown just before it; none while GUI.enabled is false.

        internal static void ShowLabel(string text)
        {
            if (!string.IsNullOrEmpty(text)) shown.Add(text);
            lastLabel = text;
        }

        internal static bool Press(string text)
        {
            string value;
            return Press(text, out value);
        }

        static bool Press(string text, out string value)
        {
            if (!string.IsNullOrEmpty(text)) shown.Add(text);
            lastLabel = null;
            value = null;
            return enabled && TakeEntry(text, out value);
        }

        internal static bool DoToggle(bool value, string text)
        {
            string entry;
            bool parsed;
            if (!Press(text, out entry)) return value;
            return bool.TryParse(entry, out parsed) ? parsed : !value;
        }

        static bool TakeForField(string current, out string value)
        {
            string label = lastLabel;
            lastLabel = null;
            value = null;
            return enabled && (TakeEntry(current, out value) || TakeEntry(label, out value));
        }

        internal static string DoTextField(string text)
        {
            string entry;
            if (TakeForField(text ?? "", out entry)) text = entry ?? "";
            if (!string.IsNullOrEmpty(text)) shown.Add(text);
            return text;
        }

        internal static float DoSlider(float value, float leftValue, float rightValue)
        {
            string entry;
            float parsed;
            if (TakeForField(value.ToString(CultureInfo.InvariantCulture), out entry)
                && float.TryParse(entry, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                value = Mathf.Clamp(parsed, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
            return value;
        }

        public static void Label(Rect position, string text) { ShowLabel(text); }

        public static void DrawTexture(Rect position, Texture image) { }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return DoSlider(value, leftValue, rightValue);
        }

        public static bool Toggle(Rect position, bool value, string text) { return DoToggle(value, text); }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return DoToggle(value, text); }

        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
    }
}
