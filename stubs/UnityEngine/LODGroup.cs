// Stand-in for Unity's UnityEngine.LODGroup and LOD: nothing is rendered; the levels (transition height
// and renderers) are plain data, handed out and taken in as copies.
namespace UnityEngine
{
    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public class LODGroup : Component
    {
        private LOD[] m_Lods = new LOD[0];

        public LOD[] GetLODs() => (LOD[])m_Lods.Clone();

        public void SetLODs(LOD[] lods) => m_Lods = lods == null ? new LOD[0] : (LOD[])lods.Clone();
    }
}
