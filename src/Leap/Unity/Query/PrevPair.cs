/*
 * A value paired with its predecessor; hasPrev marks whether prev holds one.
 */
namespace Leap.Unity.Query {

  public struct PrevPair<T> {
    public T value;
    public T prev;
    public bool hasPrev;
  }
}
