/*
 * Read-only position and orientation vectors: Position, Forward and Up.
 */
using UnityEngine;

namespace Perception.Awareness
{
    public interface IAwareness
    {
        Vector3 Position { get; }
        Vector3 Forward { get; }
        Vector3 Up { get; }
    }
}
