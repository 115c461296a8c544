// Stand-in for NGUI's UIDragScrollView: passes drags and scroll-wheel events on its object to the scroll view above it.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void OnDrag(Vector2 delta)
    {
        if (scrollView != null && enabled) scrollView.Drag();
    }

    void OnScroll(float delta)
    {
        if (scrollView != null && enabled) scrollView.Scroll(delta);
    }
}
