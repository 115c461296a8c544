// Stand-in for UnityEngine.Collider and its box, sphere, capsule and mesh kinds: each is hit as its world-space box.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>The collider's shape as a box in its object's local space.</summary>
        internal virtual Bounds LocalBox { get { return new Bounds(); } }

        /// <summary>False when the shape is empty (a mesh collider without a mesh).</summary>
        internal virtual bool HasShape { get { return true; } }

        /// <summary>The world-space axis-aligned box around the collider.</summary>
        public Bounds bounds { get { return WorldBox; } }

        internal virtual Bounds WorldBox { get { return Renderer.WorldBox(transform, LocalBox); } }

        internal bool Live { get { return enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy && HasShape; } }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return Live && Hit(ray, maxDistance, ref hitInfo);
        }

        /// <summary>
        /// Slab test against the world box. The entry face gives the normal; a ray that starts inside the box does
        /// not hit it, as in Unity.
        /// </summary>
        internal bool Hit(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            Bounds b = bounds;
            Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float entrySign = -1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; entrySign = 1f; }
                if (t1 > near) { near = t1; axis = i; sign = entrySign; }
                if (t2 < far) far = t2;
                if (near > far) return false;
            }
            if (axis < 0 || near < 0f || near > maxDistance) return false;
            Vector3 normal = Vector3.zero;
            normal[axis] = sign;
            hit.point = ray.GetPoint(near);
            hit.normal = normal;
            hit.distance = near;
            hit.collider = this;
            return true;
        }

        /// <summary>The drawn mesh of the object, for fitting a new collider to it.</summary>
        internal Mesh ObjectMesh
        {
            get
            {
                MeshFilter f = gameObject.GetComponent<MeshFilter>();
                return f != null ? f.sharedMesh : null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBox { get { return new Bounds(center, size); } }

        // A new box collider fits the object's mesh.
        internal override void AttachTo(GameObject go)
        {
            base.AttachTo(go);
            Mesh m = ObjectMesh;
            if (m == null) return;
            center = m.bounds.center;
            size = m.bounds.size;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        // The sphere keeps its shape: its radius grows with the largest axis of the object's scale.
        internal override Bounds WorldBox
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
            }
        }

        internal override void AttachTo(GameObject go)
        {
            base.AttachTo(go);
            Mesh m = ObjectMesh;
            if (m == null) return;
            Vector3 e = m.bounds.extents;
            center = m.bounds.center;
            radius = Mathf.Max(e.x, Mathf.Max(e.y, e.z));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis of the capsule: 0 X, 1 Y, 2 Z.</summary>
        public int direction { get; set; } = 1;

        internal override Bounds LocalBox
        {
            get
            {
                var size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
                size[direction] = Mathf.Max(height, radius * 2f);
                return new Bounds(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override bool HasShape { get { return sharedMesh != null; } }
        internal override Bounds LocalBox { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }

        // A new mesh collider takes the object's mesh.
        internal override void AttachTo(GameObject go)
        {
            base.AttachTo(go);
            sharedMesh = ObjectMesh;
        }
    }
}
