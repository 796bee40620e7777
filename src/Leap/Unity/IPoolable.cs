namespace Leap.Unity {
  /// <summary>
  /// Provides listener methods for objects that pool via an instantiation factory.
  /// </summary>
  public interface IPoolable {
    /// <summary>
    /// Both hooks take no arguments; implementers keep any per-use state themselves.
    /// </summary>
    void OnSpawn();
    void OnRecycle();
  }
}
