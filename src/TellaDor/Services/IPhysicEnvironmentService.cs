/*
 * Scene service that lists available physic materials and samples snow height at a world position.
 */
using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Services
{
    public interface IPhysicEnvironmentService : ISceneService
    {
        PhysicMaterial[] PhysicMaterialsAvailable {get;}

        float GetSnowHeight(Vector3 position);
    }
}
