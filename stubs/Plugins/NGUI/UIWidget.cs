// Stand-in for NGUI's UIWidget: a rectangle of width x height around its pivot, with color and alpha.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public delegate void OnDimensionsChanged();

    public OnDimensionsChanged onChange;

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; MarkAsChanged(); }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = Mathf.Clamp01(value); color = c; }
    }

    public int width
    {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    protected Vector2 pivotOffset { get { return GetPivotOffset(mPivot); } }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public override Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
            float x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    // Enabled, active, and not faded out by its own or its panel's alpha.
    public bool isVisible
    {
        get
        {
            // Panel clipping is not considered here; NGUI's isVisible also turns false for a
            // widget that its panel clips out.
            UIPanel p = panel;
            float a = mColor.a * (p != null ? p.alpha : 1f);
            return enabled && gameObject.activeInHierarchy && a > 0.001f;
        }
    }

    protected void SetDimensions(int w, int h)
    {
        // Sizes only stop at zero here; NGUI's width and height setters hold a widget to its
        // minWidth and minHeight, two pixels for a plain widget.
        w = Mathf.Max(w, 0);
        h = Mathf.Max(h, 0);
        if (w == mWidth && h == mHeight) return;
        mWidth = w;
        mHeight = h;
        OnDimensionsSet();
        if (onChange != null) onChange();
    }

    protected virtual void OnDimensionsSet() { }

    public virtual void MarkAsChanged() { }

    // Places the edges that have an anchor target, keeping the others where they are.
    protected override void OnAnchor()
    {
        Vector2 po = pivotOffset;
        Vector3 pos = transform.localPosition;
        float left = pos.x - po.x * mWidth, right = left + mWidth;
        float bottom = pos.y - po.y * mHeight, top = bottom + mHeight;
        bool l = leftAnchor.target, r = rightAnchor.target, b = bottomAnchor.target, t = topAnchor.target;
        if (l) left = AnchorEdge(leftAnchor, true);
        if (r) right = AnchorEdge(rightAnchor, true);
        if (l && !r) right = left + mWidth;
        if (r && !l) left = right - mWidth;
        if (b) bottom = AnchorEdge(bottomAnchor, false);
        if (t) top = AnchorEdge(topAnchor, false);
        if (b && !t) top = bottom + mHeight;
        if (t && !b) bottom = top - mHeight;
        SetDimensions(Mathf.RoundToInt(right - left), Mathf.RoundToInt(top - bottom));
        transform.localPosition = new Vector3(left + po.x * mWidth, bottom + po.y * mHeight, pos.z);
    }

    // (0,0) bottom-left .. (1,1) top-right.
    internal static Vector2 GetPivotOffset(Pivot pv)
    {
        float x = pv == Pivot.TopLeft || pv == Pivot.Left || pv == Pivot.BottomLeft ? 0f
            : pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight ? 1f : 0.5f;
        float y = pv == Pivot.BottomLeft || pv == Pivot.Bottom || pv == Pivot.BottomRight ? 0f
            : pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight ? 1f : 0.5f;
        return new Vector2(x, y);
    }

    // The bounds of the active widgets under root (itself included), in the local space of relativeTo.
    internal static Bounds RelativeBounds(Transform relativeTo, Transform root)
    {
        bool any = false;
        var b = new Bounds();
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            foreach (Vector3 c in w.worldCorners)
            {
                Vector3 p = relativeTo.InverseTransformPoint(c);
                if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
                else b.Encapsulate(p);
            }
        }
        return b;
    }
}
