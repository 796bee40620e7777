/*
 * Gate logic choice between AND and OR, with AndGate as zero.
 */
namespace Leap.Unity {

  public enum LogicType {
    AndGate,
    OrGate
  }
}
