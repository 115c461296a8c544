// Stand-in for NGUI's UISlider: a progress bar whose value the user (or code) sets.
using UnityEngine;

public class UISlider : UIProgressBar
{
    // A press or a drag on the slider sets the value at the mouse's place along its collider, 0 at its left end.
    void OnPress(bool pressed)
    {
        if (pressed) Seek();
    }

    void OnDrag(Vector2 delta)
    {
        Seek();
    }

    void Seek()
    {
        Collider c = GetComponent<Collider>();
        if (c == null || UICamera.currentCamera == null) return;
        Bounds b = c.bounds;
        value = (UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastTouchPosition).x - b.min.x) / b.size.x;
    }
}
