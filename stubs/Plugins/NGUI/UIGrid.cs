// Stand-in for NGUI's UIGrid: places its children in fixed cellWidth x cellHeight cells, maxPerLine to a row or column.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;

    List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        SortChildren(list, sorting == Sorting.Alphabetic, sorting == Sorting.Horizontal, sorting == Sorting.Vertical);
        return list;
    }

    internal static void SortChildren(List<Transform> list, bool byName, bool byX, bool byY)
    {
        // Names are compared ordinally here; NGUI's UIGrid sorts them with string.Compare, which
        // uses the current culture.
        if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (byX) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (byY) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
    }

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        List<Transform> list = GetChildList();
        int x = 0, y = 0, maxX = 0, maxY = 0;
        foreach (Transform t in list)
        {
            Vector3 pos = t.localPosition;
            pos = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, pos.z)
                : new Vector3(cellWidth * y, -cellHeight * x, pos.z);
            t.localPosition = pos;
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                y++;
            }
        }
        if (pivot != UIWidget.Pivot.TopLeft && list.Count > 0)
        {
            Vector2 po = UIWidget.GetPivotOffset(pivot);
            float w = arrangement == Arrangement.Horizontal ? maxX * cellWidth : maxY * cellWidth;
            float h = arrangement == Arrangement.Horizontal ? maxY * cellHeight : maxX * cellHeight;
            var shift = new Vector3(Mathf.Lerp(0f, w, po.x), Mathf.Lerp(-h, 0f, po.y), 0f);
            foreach (Transform t in list) t.localPosition -= shift;
        }
    }
}
