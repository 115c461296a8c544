// Stand-in for UnityEngine.GUILayout: nothing is laid out or drawn; controls follow GUI's entry rule for the pass.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { GUI.ShowLabel(text); }
        public static void EndArea() { }

        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }

        /// <summary>
        /// Returns the position it was given. Unity returns it moved by the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
        public static void EndScrollView() { }

        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }

        public static void Label(string text) { GUI.ShowLabel(text); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Press(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Press(text); }

        public static bool Toggle(bool value, string text) { return GUI.DoToggle(value, text); }
        public static bool Toggle(bool value, string text, GUIStyle style) { return GUI.DoToggle(value, text); }

        public static string TextField(string text) { return GUI.DoTextField(text); }
        public static string TextArea(string text) { return GUI.DoTextField(text); }

        public static float HorizontalSlider(float value, float leftValue, float rightValue) { return GUI.DoSlider(value, leftValue, rightValue); }
    }
}
