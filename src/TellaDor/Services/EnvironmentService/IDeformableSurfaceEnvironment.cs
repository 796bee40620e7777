/*
 * Contract for a deformable ground surface. It gives a collision offset for each world point, an
 * enable flag, a default snow thickness and environment events.
 */
using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public enum ThicknessSnowMode
    {
        Snow0,
        Snow15,
        Snow30,
        Snow40
    }

    public interface IDeformableSurfaceEnvironment
    {
        float GetCollisionOffset(Vector3 point);

        event EnvironmentEventDelegate OnEnvEvent;

        bool EnableDeformation { get; }

        ThicknessSnowMode ThicknessSnowDefault { get; }
    }
}
