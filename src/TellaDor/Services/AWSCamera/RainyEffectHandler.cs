/*
 * Applies rain to the rain cones and to camera post-processing. Apply chooses the RainyModifier
 * parameter set for the current intensity and writes it to the far cone at index 0 and the near
 * cone at index 1. If no aquaplaning modifier is applied, it then enables screen-space reflection
 * on every environment camera, and Revert disables it under the same condition.
 */
using UnityEngine;
using TellaDor.Services.EnvironmentService;
using UnityEngine.PostProcessing;

namespace TellaDor.Services.AWSCamera {
    public class RainyEffectHandler : AbstractCameraEffectHandler {

        private const string logTag = "RainyEffectHandler";

        private PostProcessingProfile _profile;
        private GameObject RainCone;

        private RainyModifier.Sets _set;
        private TModifiers _modifierManagerType = TModifiers.RAINY;

        /// <summary>
        /// Cones and their materials are cached from this root once, and Apply and Revert use that
        /// cache.
        /// </summary>
        public RainyEffectHandler(EnvironmentEffectsRoot environmentEffectsCone) {
            RainCone = environmentEffectsCone.gameObject;
            this.InitializeRainCone(RainCone);
        }

        public override TModifiers TModifiers
        {
            get
            {
                return _modifierManagerType;
            }
        }

        public override void Apply(IEnvironmentService environment, IModifierEnvironment modifierEnvironment, ILogicCamera camera)
        {
            // An InvalidCastException is thrown for any modifier that is not a RainyModifier.
            RainyModifier rainyModifier = (RainyModifier)modifierEnvironment;

            // The numeric value of CurrentIntensity indexes the set array, so it must be within
            // the bounds of SetsModifier.
            _set = rainyModifier.SetsModifier[(int)environment.EnvironmentConfig.CurrentIntensity];

            // Index 0 takes the F-suffixed values and index 1 the plain ones; fewer than two cones
            // would throw ArgumentOutOfRangeException.
            this.rainCones[0].SetActive(_set.ActivateFar);
            this.rainConesMaterials[0].SetVector("_SpeedXYScaleZW", _set.SpeedXyScaleZwF);
            this.rainConesMaterials[0].SetVector("_Opacity0", _set.Opacity0F);
            this.rainConesMaterials[0].SetVector("_Opacity1", _set.Opacity1F);

            this.rainCones[1].SetActive(_set.ActivateNear);
            this.rainConesMaterials[1].SetVector("_SpeedXYScaleZW", _set.SpeedXyScaleZw);
            this.rainConesMaterials[1].SetVector("_Opacity0", _set.Opacity0);
            this.rainConesMaterials[1].SetVector("_Opacity1", _set.Opacity1);

            // With aquaplaning applied, the method stops after the cone update, leaves reflection
            // unchanged and logs a different message.
            foreach (var env in environment.EnvironmentConfig.ModifiersApplied)
            {
                if (env is AquaplaningModifier)
                {
                    logger.Log(logTag, "El rainy se ha activado: " + modifierEnvironment.ConfigurationId);
                    return;
                }
            }

            // A null camera still gets the cone update above but no post-processing change.
            if (camera == null)
                return;

            for (int i = 0; i < camera.EnvironmentCameras.Length; i++)
            {
                _profile = camera.EnvironmentCameras[i].GetComponent<PostProcessingBehaviour>().profile;

                if (_profile != null)
                {
                    _profile.screenSpaceReflection.enabled = true;
                }
            }

            logger.Log(logTag, "RainyEffectHandler se ha activado: " + modifierEnvironment.ConfigurationId);
        }

        public override void Revert(IEnvironmentService environment, ILogicCamera camera)
        {
            // While aquaplaning is applied, reflection is not switched off.
            foreach (var env in environment.EnvironmentConfig.ModifiersApplied)
            {
                if (env is AquaplaningModifier)
                {
                    logger.Log(logTag, "El rainy se ha desactivado");
                    return;
                }
            }

            if (camera == null)
                return;

            for (int i = 0; i < camera.EnvironmentCameras.Length; i++)
            {
                _profile = camera.EnvironmentCameras[i].GetComponent<PostProcessingBehaviour>().profile;

                if (_profile != null)
                {
                    _profile.screenSpaceReflection.enabled = false;
                }
            }
            logger.Log(logTag, "RainyEffectHandler se ha desactivado");
        }
}
}
