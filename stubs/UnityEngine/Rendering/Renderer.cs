// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and LineRenderer: materials, bounds, visibility.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool enabledFlag = true;
        Material[] shared = new Material[0];
        // The materials this renderer made for itself (Unity's "instances"); a copied renderer makes its own again.
        [NonSerialized] List<Material> owned = new List<Material>();

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

        /// <summary>Drawn this frame: nothing culls here, so an enabled renderer on an active object.</summary>
        public bool isVisible { get { return enabledFlag && gameObject != null && gameObject.activeInHierarchy; } }

        Material Own(int index)
        {
            Material m = shared[index];
            if (m == null || owned.Contains(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            shared[index] = copy;
            owned.Add(copy);
            return copy;
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = Replace0(value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>The renderer's own copy of its first material, made on first use (a default material when it has none).</summary>
        public Material material
        {
            get
            {
                if (shared.Length == 0)
                {
                    var made = new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" };
                    shared = new[] { made };
                    owned.Add(made);
                }
                return Own(0);
            }
            set
            {
                shared = Replace0(value);
                if (value != null) owned.Add(value);
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) Own(i);
                return (Material[])shared.Clone();
            }
            set
            {
                sharedMaterials = value;
                owned.AddRange(shared.Where(m => m != null));
            }
        }

        Material[] Replace0(Material m)
        {
            Material[] result = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
            result[0] = m;
            return result;
        }

        /// <summary>The mesh whose bounds the renderer draws, if any.</summary>
        internal virtual Mesh DrawnMesh
        {
            get
            {
                MeshFilter filter = gameObject == null ? null : gameObject.GetComponent<MeshFilter>();
                return filter == null ? null : filter.sharedMesh;
            }
        }

        /// <summary>World-space box around the mesh (a unit cube when there is none), through the transform.</summary>
        public virtual Bounds bounds
        {
            get
            {
                Mesh m = DrawnMesh;
                Bounds local = m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
                return WorldBox(transform, local);
            }
        }

        /// <summary>The axis-aligned box around the eight corners of a local box carried into world space.</summary>
        internal static Bounds WorldBox(Transform t, Bounds local)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 c = local.center, e = local.extents;
            var result = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                result.Encapsulate(m.MultiplyPoint3x4(c + corner));
            }
            return result;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        internal override Mesh DrawnMesh { get { return sharedMesh; } }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount
        {
            get { return points.Length; }
            set { Array.Resize(ref points, Math.Max(0, value)); }
        }

        [Obsolete("Use positionCount instead.")]
        public void SetVertexCount(int count) { positionCount = count; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            points[index] = position;
        }

        /// <summary>The box around the line's points (world-space points, as by default).</summary>
        public override Bounds bounds
        {
            get
            {
                if (points.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(points[0], Vector3.zero);
                foreach (Vector3 p in points) b.Encapsulate(p);
                return b;
            }
        }
    }
}
