/*
 * Animation direction stored as a sign, Forward 1 and Backward -1.
 */
namespace Leap.Unity.Animation {

  public enum Direction {
    Forward = 1,
    Backward = -1
  }
}
