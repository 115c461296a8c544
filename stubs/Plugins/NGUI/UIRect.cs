// Stand-in for NGUI's UIRect: the base of widgets and panels, with alpha, corners and edge anchors (to a rect, a
// camera's view or a point).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    // Corners bottom-left, top-left, top-right, bottom-right, in local and in world space.
    public abstract Vector3[] localCorners { get; }

    public virtual Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    public UIRect parent
    {
        get
        {
            Transform p = transform.parent;
            return p == null ? null : NGUITools.FindInParents<UIRect>(p.gameObject);
        }
    }

    protected bool isAnchored
    {
        get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
    }

    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

    protected virtual void Update()
    {
        if (isAnchored) OnAnchor();
    }

    protected virtual void OnAnchor() { }

    // The anchor's edge position along one axis, in the space of this rect's parent.
    protected float AnchorEdge(AnchorPoint a, bool horizontal)
    {
        Transform space = transform.parent;
        UIRect r = a.target.GetComponent<UIRect>();
        Camera cam = r == null ? a.target.GetComponent<Camera>() : null;
        float min, max;
        if (r != null || cam != null)
        {
            // a rect's corners, or a camera's view: the screen's edges
            Vector3 wbl = r != null ? r.worldCorners[0] : cam.ViewportToWorldPoint(new Vector3(0f, 0f, cam.nearClipPlane));
            Vector3 wtr = r != null ? r.worldCorners[2] : cam.ViewportToWorldPoint(new Vector3(1f, 1f, cam.nearClipPlane));
            Vector3 bl = space ? space.InverseTransformPoint(wbl) : wbl;
            Vector3 tr = space ? space.InverseTransformPoint(wtr) : wtr;
            min = horizontal ? bl.x : bl.y;
            max = horizontal ? tr.x : tr.y;
        }
        else
        {
            Vector3 p = space ? space.InverseTransformPoint(a.target.position) : a.target.position;
            min = max = horizontal ? p.x : p.y;
        }
        return Mathf.Lerp(min, max, a.relative) + a.absolute;
    }
}
