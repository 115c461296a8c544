// Stand-in for UnityEngine.GUIStyle, GUISkin, GUIContent and GUILayoutOption: plain holders, nothing is drawn with them.
namespace UnityEngine
{
    public class GUIStyle
    {
        public string name { get; set; } = "";

        /// <summary>The code passes style names ("button", "box", "Title") where a style goes.</summary>
        public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
    }

    public sealed class GUISkin : Object { }

    public class GUIContent
    {
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }

        public string text { get; set; }
        public Texture image { get; set; }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;

        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }
}
