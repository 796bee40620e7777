using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Scene service of the ground: the scene's ground materials (set on its object, in the order
    /// the wheel sounds take them: asphalt, grass, earth) and the snow height, which is how far a
    /// contact lies below the deformable snow surface there (0 while the surface is not deformed).
    /// Ready at once.
    /// </summary>
    public class PhysicEnvironmentService : MonoService, IPhysicEnvironmentService
    {
        [Inject]
        private IEnvironmentComponents environmentComponents;

        public PhysicMaterial[] groundMaterials;

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        public PhysicMaterial[] PhysicMaterialsAvailable
        {
            get { return groundMaterials; }
        }

        public float GetSnowHeight(Vector3 position)
        {
            IDeformableSurfaceEnvironment surface = environmentComponents.DeformableSurfaceEnvironment;
            return ObjectUtil.IsNotNull(surface) ? surface.GetCollisionOffset(position) : 0f;
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,
                        string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            IsServiceReady = true;
            if (OnServiceReady != null)
                OnServiceReady(this);
        }

        public void FinalizeInScene()
        {
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }
    }
}
