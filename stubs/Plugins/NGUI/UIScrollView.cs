// Stand-in for NGUI's UIScrollView: scrolls its content by moving its panel against the panel's clip offset.
using UnityEngine;

// Moving the panel one way and its clip offset the other makes the clip region travel over the content;
// a drag amount of 0..1 runs from the top-left to the bottom-right of the content.
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    // Content distance, in panel units, per unit of scroll-wheel delta (times scrollWheelFactor).
    const float ScrollDistance = 1000f;

    public Movement movement = Movement.Horizontal;
    public bool restrictWithinPanel = true;
    public float scrollWheelFactor = 0.25f;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

    public UIPanel panel
    {
        get
        {
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p : gameObject.AddComponent<UIPanel>();
        }
    }

    bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
    bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    // The content's bounds in panel space.
    public Bounds bounds { get { return UIWidget.RelativeBounds(transform, transform); } }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
    }

    // The range the clip centre may take over the content: x from left to right, y from top to bottom.
    // False when the panel does not clip or there is no content: then nothing scrolls.
    bool Range(out float left, out float right, out float top, out float bottom, out Vector4 clip)
    {
        Bounds b = bounds;
        UIPanel p = panel;
        clip = p.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        left = b.min.x + hx;
        right = Mathf.Max(left, b.max.x - hx);
        top = b.max.y - hy;
        bottom = Mathf.Min(top, b.min.y + hy);
        return p.hasClipping && b.size != Vector3.zero;
    }

    void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        float left, right, top, bottom;
        Vector4 clip;
        if (!Range(out left, out right, out top, out bottom, out clip)) return;
        float cx = canMoveHorizontally ? Mathf.Lerp(left, right, x) : clip.x;
        float cy = canMoveVertically ? Mathf.Lerp(top, bottom, y) : clip.y;
        MoveRelative(new Vector3(clip.x - cx, clip.y - cy, 0f));
        if (updateScrollbars) UpdateScrollbars(false);
    }

    public void ResetPosition()
    {
        SetDragAmount(0f, 0f, true);
    }

    public void UpdateScrollbars(bool recalculateBounds)
    {
        float left, right, top, bottom;
        Vector4 clip;
        if (!Range(out left, out right, out top, out bottom, out clip)) return;
        if (horizontalScrollBar != null) horizontalScrollBar.value = right > left ? Mathf.Clamp01((clip.x - left) / (right - left)) : 0f;
        if (verticalScrollBar != null) verticalScrollBar.value = top > bottom ? Mathf.Clamp01((top - clip.y) / (top - bottom)) : 0f;
    }

    // Keeps the clip region over the content.
    void RestrictWithinBounds()
    {
        float left, right, top, bottom;
        Vector4 clip;
        if (!Range(out left, out right, out top, out bottom, out clip)) return;
        float cx = canMoveHorizontally ? Mathf.Clamp(clip.x, left, right) : clip.x;
        float cy = canMoveVertically ? Mathf.Clamp(clip.y, bottom, top) : clip.y;
        MoveRelative(new Vector3(clip.x - cx, clip.y - cy, 0f));
    }

    // Positive delta (wheel up) moves toward the top-left of the content.
    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
        float d = delta * scrollWheelFactor * ScrollDistance;
        Vector3 rel = Vector3.zero;
        if (canMoveVertically) rel.y = -d;
        else if (canMoveHorizontally) rel.x = d;
        MoveRelative(rel);
        if (restrictWithinPanel) RestrictWithinBounds();
        UpdateScrollbars(false);
    }

    // Follows the current touch's movement, in pixels as panel units.
    public void Drag()
    {
        if (!enabled || UICamera.currentTouch == null) return;
        Vector2 d = UICamera.currentTouch.delta;
        MoveRelative(new Vector3(canMoveHorizontally ? d.x : 0f, canMoveVertically ? d.y : 0f, 0f));
        if (restrictWithinPanel) RestrictWithinBounds();
        UpdateScrollbars(false);
    }
}
