// Stand-in for NGUI's UIPanel: groups widgets, with its own alpha and an optional clip region.
using UnityEngine;

// baseClipRegion is the clip centre (x, y) and size (z, w) in panel space; no size means no clipping.
public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    public OnClippingMoved onClipMove;
    public Vector4 baseClipRegion;

    float mAlpha = 1f;
    Vector2 mClipOffset;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    internal bool hasClipping { get { return baseClipRegion.z > 0f && baseClipRegion.w > 0f; } }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset.Equals(value)) return;
            mClipOffset = value;
            if (onClipMove != null) onClipMove(this);
        }
    }

    // The visible region in panel space: the clip region, or the screen around the panel when it does not clip.
    internal Vector4 finalClipRegion
    {
        get
        {
            if (hasClipping) return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, baseClipRegion.z, baseClipRegion.w);
            return new Vector4(mClipOffset.x, mClipOffset.y, Screen.width, Screen.height);
        }
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector4 r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = r.x + r.z * 0.5f, y1 = r.y + r.w * 0.5f;
            return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public bool IsVisible(Vector3 worldPos)
    {
        if (mAlpha < 0.001f) return false;
        if (!hasClipping) return true;
        Vector3 p = transform.InverseTransformPoint(worldPos);
        Vector4 r = finalClipRegion;
        return Mathf.Abs(p.x - r.x) <= r.z * 0.5f && Mathf.Abs(p.y - r.y) <= r.w * 0.5f;
    }

    // Nothing is drawn, so there are no draw calls to rebuild.
    public void SetDirty() { }
}
