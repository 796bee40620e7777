/*
 * Progress display contract: show a title, info text and progress value, or clear.
 */
namespace Leap.Unity {

  public interface IProgressView {
    void Clear();
    void DisplayProgress(string title, string info, float progress);
  }
}
