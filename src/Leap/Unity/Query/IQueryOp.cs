/*
 * Generic query step that yields items through TryGetNext and can be reset.
 */
namespace Leap.Unity.Query {

  public interface IQueryOp<T> {
    bool TryGetNext(out T t);
    void Reset();
  }
}
