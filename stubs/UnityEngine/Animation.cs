// Stand-in for Unity's UnityEngine.Animation (legacy animation component): a plain component; nothing
// is played.
namespace UnityEngine
{
    public class Animation : Behaviour { }
}
