/*
 * Left or right handedness, with Left as zero and the default.
 */
namespace Leap.Unity {
  public enum Chirality {
    Left,
    Right
  }
}
