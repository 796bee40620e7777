/*
 * Base for camera effect handlers that share rain-cone and bloom state. Subclasses call
 * InitializeRainCone, and optionally InitializeBlooms, when they are built. They then implement
 * Apply and Revert against the cached cones and materials.
 */
using TellaDor.Log;
using TellaDor.Services.EnvironmentService;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using Zenject;

namespace TellaDor.Services.AWSCamera {
    public abstract class AbstractCameraEffectHandler : ICameraEffectHandler {
        protected TellaDor.Log.IExtendedLogger logger = Singleton<TellaDor.Log.LogManager>.Instance.GetLogger();

        protected const int FARCONE = 0;
        protected const int NEARCONE = 1;

        /// <summary>
        /// Zenject fills these by field injection, so they stay null unless the handler is created
        /// or injected through a container.
        /// </summary>
        [Inject]
        protected IDataBusService dataBusService;

        [Inject]
        protected ICoroutineService coroutineService;

		protected List<GameObject> rainCones;

        protected List<Material> rainConesMaterials = new List<Material>();

        protected List<BloomModel> blooms;

        /// <summary>
        /// Defaults to AMBIENT; subclasses override it to report their own modifier type.
        /// </summary>
        public virtual TModifiers TModifiers
        {
            get
            {
                return TModifiers.AMBIENT;
            }
        }

        public abstract void Apply(IEnvironmentService environment, IModifierEnvironment modifierEnvironment, ILogicCamera camera);
        public abstract void Revert(IEnvironmentService environment, ILogicCamera camera);

        protected void InitializeRainCone(GameObject rainRoot)
        {
            rainCones = rainRoot.GetComponentInChildren<EnvironmentEffectsCone>().ConeObjects;

            // Cleared so that a second call replaces the materials rather than appending to them;
            // index j of the material list then matches index j of rainCones.
            rainConesMaterials.Clear();

            for (int j = 0; j < rainCones.Count; j++)
            {
                // sharedMaterial is the renderer's shared asset, so later SetVector calls affect
                // every renderer using that material.
                rainConesMaterials.Add(rainCones[j].GetComponent<MeshRenderer>().sharedMaterial);
            }
        }

        protected void InitializeBlooms(List<PostProcessingBehaviour> blooms)
        {
            this.blooms = new List<BloomModel>();
            foreach (var bloomPP in blooms)
            {
                this.blooms.Add(bloomPP.profile.bloom);
            }
        }
    }
}
