// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer: nothing is drawn. A
// renderer holds its materials (shared ones; "materials" makes per-renderer copies named
// "<name> (Instance)" on first use, as Unity does), its property block, flags read back, and world bounds
// from its mesh (the MeshFilter's, or the skinned mesh) and transform.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public bool receiveShadows = true;
        private Material[] m_Materials = new Material[0];
        [System.NonSerialized] private bool m_Instanced;
        private MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        /// <summary>This renderer's own copies of its materials (made on first use).</summary>
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Instanced = true;
                    for (int i = 0; i < m_Materials.Length; i++)
                        if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                m_Instanced = true;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => m_Block = properties == null ? new MaterialPropertyBlock() : properties.Copy();

        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(m_Block);

        internal virtual Mesh BoundsMesh => GetComponent<MeshFilter>()?.sharedMesh;

        /// <summary>World-space box around the mesh's bounds (a point at the position without a mesh).</summary>
        public Bounds bounds
        {
            get
            {
                Mesh mesh = BoundsMesh;
                return mesh == null ? new Bounds(transform.position, Vector3.zero) : GeometryUtility.TransformBounds(transform.localToWorldMatrix, mesh.bounds);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        internal override Mesh BoundsMesh => sharedMesh;
    }
}
