/*
 * Transformer that also reports a Vector4 representation for an element's Transform.
 */
using UnityEngine;

namespace Leap.Unity.Space {

  public interface IRadialTransformer : ITransformer {
    Vector4 GetVectorRepresentation(Transform element);
  }
}
