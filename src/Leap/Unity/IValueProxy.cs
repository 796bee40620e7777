/*
 * Contract with two hooks, one to push a value and one to pull it.
 */
namespace Leap.Unity {
  public interface IValueProxy {
    void OnPushValue();
    void OnPullValue();
  }
}
