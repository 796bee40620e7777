/*
 * Poolable, disposable interpolator driven by a percent, with a length and a validity flag.
 */
using System;

namespace Leap.Unity.Animation {

  public interface IInterpolator : IPoolable, IDisposable {
    void Interpolate(float percent);
    float length { get; }
    bool isValid { get; }
  }
}
