// Stand-in for Unity's UnityEngine.Camera, declared here only as far as the UI part needs it
// (Canvas.worldCamera) until the rendering part of the Unity stand-in provides it; to be merged there.
namespace UnityEngine
{
    public class Camera : Behaviour { }
}
