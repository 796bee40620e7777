// Stand-in for Unity's UnityEngine.WindZone: nothing is blown; the wind strength is plain data read back.
namespace UnityEngine
{
    public class WindZone : Component
    {
        public float windMain = 1f;
    }
}
