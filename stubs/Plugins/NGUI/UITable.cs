// Stand-in for NGUI's UITable: lays out its children in rows and columns sized to each child's widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public bool repositionNow;

    List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        UIGrid.SortChildren(list, sorting == Sorting.Alphabetic, sorting == Sorting.Horizontal, sorting == Sorting.Vertical);
        return list;
    }

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>
    /// This stub only positions the children; NGUI's table also calls its onReposition delegate
    /// afterwards and can keep itself within its panel.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = GetChildList();
        int n = children.Count;
        int cols = columns > 0 ? columns : Mathf.Max(n, 1);
        int rows = (n + cols - 1) / cols;
        var bounds = new Bounds[n];
        var colWidth = new float[cols];
        var rowHeight = new float[Mathf.Max(rows, 1)];
        for (int i = 0; i < n; i++)
        {
            bounds[i] = UIWidget.RelativeBounds(children[i], children[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < n; c++)
            {
                int i = r * cols + c;
                Bounds b = bounds[i];
                Vector3 pos = children[i].localPosition;
                pos.x = x + padding.x - b.min.x;
                pos.y = direction == Direction.Down ? -(y + padding.y) - b.max.y : y + padding.y - b.min.y;
                children[i].localPosition = pos;
                x += colWidth[c] + padding.x * 2f;
            }
            y += rowHeight[r] + padding.y * 2f;
        }
    }
}
