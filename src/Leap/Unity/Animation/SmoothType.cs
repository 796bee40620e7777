/*
 * Easing kinds numbered from one, so zero names no member.
 */
namespace Leap.Unity.Animation {

  public enum SmoothType {
    Linear = 1,
    Smooth = 2,
    SmoothEnd = 3,
    SmoothStart = 4
  }
}
