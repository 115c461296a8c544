// Stand-in for NGUI's UIWrapContent: keeps its children in a line of itemSize steps along the scroll view's axis.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    // Orders the children by name and lines them up from the start of the scroll view.
    public void SortAlphabetically()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform) list.Add(t);
        list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        bool horizontal = sv == null || sv.movement == UIScrollView.Movement.Horizontal;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetSiblingIndex(i);
            list[i].localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
        }
    }
}
