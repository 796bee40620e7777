/*
 * Component hook that draws runtime gizmos with a supplied drawer.
 */
namespace Leap.Unity.RuntimeGizmos {

  public interface IRuntimeGizmoComponent {
    void OnDrawRuntimeGizmos(RuntimeGizmoDrawer drawer);
  }
}
