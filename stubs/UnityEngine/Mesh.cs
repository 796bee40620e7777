// Stand-in for Unity's UnityEngine.Mesh, MeshFilter and CombineInstance: nothing is drawn, but a mesh is
// real geometry: vertex arrays (copied in and out, as Unity does), triangles, bounds and normals computed
// from them, meshes combined with their matrices. A MeshFilter's "mesh" is its own copy of the shared mesh.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private int[] m_Triangles = new int[0];
        private Bounds m_Bounds;

        public Vector3[] vertices { get => Copy(m_Vertices); set => m_Vertices = Copy(value); }
        public Vector3[] normals { get => Copy(m_Normals); set => m_Normals = Copy(value); }
        public Vector4[] tangents { get => Copy(m_Tangents); set => m_Tangents = Copy(value); }
        public Vector2[] uv { get => Copy(m_Uv); set => m_Uv = Copy(value); }
        public Color[] colors { get => Copy(m_Colors); set => m_Colors = Copy(value); }

        /// <summary>Vertex indices, three a triangle; assigning them recalculates the bounds (as Unity does).</summary>
        public int[] triangles
        {
            get => Copy(m_Triangles);
            set
            {
                m_Triangles = Copy(value);
                RecalculateBounds();
            }
        }

        public Bounds bounds => m_Bounds;

        private static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        /// <summary>Only a hint for the GPU upload.</summary>
        public void MarkDynamic() { }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_Uv = new Vector2[0];
            m_Colors = new Color[0];
            m_Triangles = new int[0];
            m_Bounds = default(Bounds);
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = default(Bounds);
                return;
            }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        /// <summary>Each vertex gets the normalised sum of its triangles' area-weighted face normals.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>This mesh becomes the given meshes together (vertices and normals through their matrices when
        /// useMatrices); vertex data a part lacks is filled with defaults where another part has it.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices = true)
        {
            var verts = new List<Vector3>();
            var norms = new List<Vector3>();
            var tans = new List<Vector4>();
            var uvs = new List<Vector2>();
            var cols = new List<Color>();
            var tris = new List<int>();
            bool anyNormals = false, anyTangents = false, anyUv = false, anyColors = false;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                anyNormals |= ci.mesh.m_Normals.Length > 0;
                anyTangents |= ci.mesh.m_Tangents.Length > 0;
                anyUv |= ci.mesh.m_Uv.Length > 0;
                anyColors |= ci.mesh.m_Colors.Length > 0;
            }
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null) continue;
                Matrix4x4 mat = useMatrices ? ci.transform : Matrix4x4.identity;
                int offset = verts.Count;
                for (int i = 0; i < m.m_Vertices.Length; i++)
                {
                    verts.Add(mat.MultiplyPoint3x4(m.m_Vertices[i]));
                    if (anyNormals) norms.Add(i < m.m_Normals.Length ? mat.MultiplyVector(m.m_Normals[i]).normalized : Vector3.zero);
                    if (anyTangents) tans.Add(i < m.m_Tangents.Length ? m.m_Tangents[i] : Vector4.zero);
                    if (anyUv) uvs.Add(i < m.m_Uv.Length ? m.m_Uv[i] : Vector2.zero);
                    if (anyColors) cols.Add(i < m.m_Colors.Length ? m.m_Colors[i] : Color.white);
                }
                foreach (int t in m.m_Triangles) tris.Add(t + offset);
            }
            m_Vertices = verts.ToArray();
            m_Normals = norms.ToArray();
            m_Tangents = tans.ToArray();
            m_Uv = uvs.ToArray();
            m_Colors = cols.ToArray();
            m_Triangles = tris.ToArray();
            RecalculateBounds();
        }

        /// <summary>A copy with its own identity (a MeshFilter's own mesh).</summary>
        internal Mesh Duplicate()
        {
            var copy = (Mesh)ShallowClone();
            copy.name = name + " Instance";
            return copy;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;
        [System.NonSerialized] private bool m_Owned;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set
            {
                m_Mesh = value;
                m_Owned = false;
            }
        }

        /// <summary>This filter's own mesh: on first use a copy of the shared mesh (a new mesh if none) replaces it.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_Owned) m_Mesh = m_Mesh == null ? new Mesh() : m_Mesh.Duplicate();
                m_Owned = true;
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_Owned = value != null;
            }
        }
    }
}
