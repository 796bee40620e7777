/*
 * Pointing reference frames, plus a second enum giving a three-way extension filter.
 */
namespace Leap.Unity {
  public enum PointingType {
    RelativeToCamera,
    RelativeToHorizon,
    RelativeToWorld,
    AtTarget
  }

  public enum PointingState {
    Extended,
    NotExtended,
    Either
  }
}
