// Stand-in for the hand-tracking package's types (Leap.Unity) that the project's own Leap interfaces
// name: the gizmo drawer, the space transformer and the space anchor. Nothing uses their members, so
// they are declared without any.
namespace Leap.Unity.RuntimeGizmos
{
    public class RuntimeGizmoDrawer
    {
    }
}

namespace Leap.Unity.Space
{
    public interface ITransformer
    {
    }

    public class LeapSpaceAnchor
    {
    }
}
