// Stand-in for Unity's UnityEngine.Sprite: a named image asset; nothing is rendered.
namespace UnityEngine
{
    public sealed class Sprite : Object { }
}
