// Stand-in for Unity's UnityEngine.Sprite, the smallest declaration the plain package stand-ins need
// (minimap item icon, sprite packer entry). Added by the plain-packages work, to be reconciled with
// the Unity breadth stand-in.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
