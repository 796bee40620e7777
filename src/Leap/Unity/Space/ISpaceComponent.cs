/*
 * Component contract exposing its space anchor through a read-only property.
 */
namespace Leap.Unity.Space {

  public interface ISpaceComponent {
    LeapSpaceAnchor anchor { get; }
  }
}
