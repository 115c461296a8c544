// Stand-in for UnityEngine.GUIUtility and TextEditor: the GUI matrix maths, and a copy buffer that is the stand-in's clipboard.
using System;

namespace UnityEngine
{
    public static class GUIUtility
    {
        /// <summary>The clipboard: what TextEditor.Copy put there.</summary>
        public static string systemCopyBuffer { get; set; } = "";

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            var pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
            GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(0f, 0f, angle), Vector3.one)
                       * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }

    public class TextEditor
    {
        int selectIndex, cursorIndex;

        public GUIContent content { get; set; } = new GUIContent("");

        public void SelectAll()
        {
            selectIndex = 0;
            cursorIndex = (content.text ?? "").Length;
        }

        /// <summary>Puts the selected text on the clipboard.</summary>
        public void Copy()
        {
            string text = content.text ?? "";
            int start = Math.Min(Math.Min(selectIndex, cursorIndex), text.Length);
            int end = Math.Min(Math.Max(selectIndex, cursorIndex), text.Length);
            if (end > start) GUIUtility.systemCopyBuffer = text.Substring(start, end - start);
        }
    }
}
