/*
 * Model kinds: Graphics at zero and Physics at one.
 */
namespace Leap.Unity {

  public enum ModelType {
    Graphics,//Display
    Physics,
  }
}
