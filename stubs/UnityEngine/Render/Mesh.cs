// Stand-in for the Unity engine (UnityEngine.Mesh, MeshFilter, PrimitiveType): mesh data kept in arrays, normals and bounds computed from it.
using System;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Vector3[] m_normals = new Vector3[0];
        private Vector4[] m_tangents = new Vector4[0];
        private Vector2[] m_uv = new Vector2[0];
        private Color[] m_colors = new Color[0];
        private int[] m_triangles = new int[0];
        private Bounds m_bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_normals.Clone(); }
            set { m_normals = CheckLength(value); }
        }

        public Vector4[] tangents
        {
            get { return (Vector4[])m_tangents.Clone(); }
            set { m_tangents = CheckLength(value); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_uv.Clone(); }
            set { m_uv = CheckLength(value); }
        }

        public Color[] colors
        {
            get { return (Color[])m_colors.Clone(); }
            set { m_colors = CheckLength(value); }
        }

        // Setting triangles recalculates the bounds, as Unity does.
        public int[] triangles
        {
            get { return (int[])m_triangles.Clone(); }
            set
            {
                int[] tris = value != null ? (int[])value.Clone() : new int[0];
                if (tris.Length % 3 != 0) throw new ArgumentException("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                foreach (int index in tris)
                {
                    if (index < 0 || index >= m_vertices.Length) throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                }
                m_triangles = tris;
                RecalculateBounds();
            }
        }

        public Bounds bounds
        {
            get { return m_bounds; }
            set { m_bounds = value; }
        }

        /// <summary>
        /// Unity's Mesh.Clear also takes an optional keepVertexLayout argument; this stub has no
        /// parameter, and it empties every array and resets the bounds.
        /// </summary>
        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_normals = new Vector3[0];
            m_tangents = new Vector4[0];
            m_uv = new Vector2[0];
            m_colors = new Color[0];
            m_triangles = new int[0];
            m_bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                m_bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            for (int i = 1; i < m_vertices.Length; i++) b.Encapsulate(m_vertices[i]);
            m_bounds = b;
        }

        // Area-weighted face normals summed per vertex (Unity's winding: clockwise front faces).
        public void RecalculateNormals()
        {
            Vector3[] normals = new Vector3[m_vertices.Length];
            for (int i = 0; i + 2 < m_triangles.Length; i += 3)
            {
                Vector3 a = m_vertices[m_triangles[i]];
                Vector3 b = m_vertices[m_triangles[i + 1]];
                Vector3 c = m_vertices[m_triangles[i + 2]];
                Vector3 n = Vector3.Cross(b - a, c - a);
                normals[m_triangles[i]] += n;
                normals[m_triangles[i + 1]] += n;
                normals[m_triangles[i + 2]] += n;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
            m_normals = normals;
        }

        // Reorders data for the GPU in Unity; nothing to do here.
        public void Optimize()
        {
        }

        internal Mesh Copy()
        {
            Mesh copy = new Mesh();
            copy.name = name + " Instance";
            copy.m_vertices = (Vector3[])m_vertices.Clone();
            copy.m_normals = (Vector3[])m_normals.Clone();
            copy.m_tangents = (Vector4[])m_tangents.Clone();
            copy.m_uv = (Vector2[])m_uv.Clone();
            copy.m_colors = (Color[])m_colors.Clone();
            copy.m_triangles = (int[])m_triangles.Clone();
            copy.m_bounds = m_bounds;
            return copy;
        }

        // Unity refuses per-vertex data whose length differs from the vertex count.
        private T[] CheckLength<T>(T[] value)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length != m_vertices.Length)
            {
                Debug.LogError("Mesh.SetVertexData: the supplied array (" + value.Length + ") has a different size than the vertex array (" + m_vertices.Length + ").");
                return new T[0];
            }
            return (T[])value.Clone();
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_sharedMesh;
        // Instance id of the filter that made the instance; a copied filter keeps its original's id, so it makes its own.
        private int m_instanceOwner;

        public Mesh sharedMesh
        {
            get { return m_sharedMesh; }
            set
            {
                m_sharedMesh = value;
                m_instanceOwner = 0;
            }
        }

        // The first access gives this filter its own copy of the shared mesh (an empty mesh when there is none).
        public Mesh mesh
        {
            get
            {
                if (m_instanceOwner != GetInstanceID())
                {
                    m_sharedMesh = m_sharedMesh != null ? m_sharedMesh.Copy() : new Mesh();
                    m_instanceOwner = GetInstanceID();
                }
                return m_sharedMesh;
            }
            set
            {
                m_sharedMesh = value;
                m_instanceOwner = GetInstanceID();
            }
        }
    }
}
