// Stand-in for UnityEngine.Mesh and MeshFilter: vertex, uv and triangle arrays with real bounds and normals.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];

        public Mesh() { }

        internal override Object CloneAsset()
        {
            var copy = (Mesh)base.CloneAsset();
            copy.verts = (Vector3[])verts.Clone();
            copy.norms = (Vector3[])norms.Clone();
            copy.uvs = (Vector2[])uvs.Clone();
            copy.tris = (int[])tris.Clone();
            return copy;
        }

        public int vertexCount { get { return verts.Length; } }

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set
            {
                verts = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])norms.Clone(); }
            set { if (FitsVertices(value, "normals")) norms = (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { if (FitsVertices(value, "uv")) uvs = (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set
            {
                value = value ?? new int[0];
                // Unlike Unity, which refuses with an error an index count that is not a multiple
                // of 3, this stub never checks the count; RecalculateNormals then skips the
                // trailing partial triangle.
                foreach (int i in value)
                {
                    if (i < 0 || i >= verts.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                        return;
                    }
                }
                tris = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public Bounds bounds { get; set; }

        bool FitsVertices(Array value, string what)
        {
            if (value == null || value.Length == 0 || value.Length == verts.Length) return value != null;
            Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Per-vertex normals: the area-weighted sum of the normals of the triangles that use the vertex.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int t = 0; t + 2 < tris.Length; t += 3)
            {
                int a = tris[t], b = tris[t + 1], c = tris[t + 2];
                Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }

        public void Clear()
        {
            verts = new Vector3[0];
            norms = new Vector3[0];
            uvs = new Vector2[0];
            tris = new int[0];
            bounds = new Bounds();
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] Mesh owned;

        public Mesh sharedMesh { get { return shared; } set { shared = value; } }

        /// <summary>The filter's own mesh: the first read copies a shared mesh (or makes an empty one).</summary>
        public Mesh mesh
        {
            get
            {
                if (shared != null && ReferenceEquals(shared, owned)) return shared;
                Mesh copy = shared != null ? (Mesh)shared.CloneAsset() : new Mesh();
                if (shared != null) copy.name = shared.name + " Instance";
                shared = owned = copy;
                return copy;
            }
            set { shared = owned = value; }
        }
    }
}
