/*
 * Applies hail to the rain cones and to camera post-processing. Apply picks the parameter set for
 * the current intensity and writes it to the far cone at index 0 and the near cone at index 1.
 * Unless an aquaplaning modifier is already applied, it then turns on screen-space reflection on
 * each environment camera, and Revert turns it off under the same condition.
 */
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace TellaDor.Services.AWSCamera
{
    public class HailEffectHandler : AbstractCameraEffectHandler
    {

        private const string logTag = "HailEffectHandler";

        private PostProcessingProfile _profile;
        private GameObject RainCone;

        private HailModifier.Sets _set;
        private TModifiers _modifierManagerType = TModifiers.HAIL;

        /// <summary>
        /// The cones are read once here, so Apply and Revert always work on this root's cones.
        /// </summary>
        public HailEffectHandler(EnvironmentEffectsRoot environmentEffectsCone)
        {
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
            
            // Throws InvalidCastException if the modifier passed in is not a HailModifier.
            HailModifier rainyModifier = (HailModifier)modifierEnvironment;

            // The intensity enum value is used as an index, so an intensity whose value is 2
            // selects SetsModifier[2]; the value must be below the array length.
            _set = rainyModifier.SetsModifier[(int)environment.EnvironmentConfig.CurrentIntensity];

            // Needs at least two cones: the F-suffixed values go to index 0 and the rest to index
            // 1.
            this.rainCones[0].SetActive(_set.ActivateFar);
            this.rainConesMaterials[0].SetVector("_SpeedXYScaleZW", _set.SpeedXyScaleZwF);
            this.rainConesMaterials[0].SetVector("_Opacity0", _set.Opacity0F);
            this.rainConesMaterials[0].SetVector("_Opacity1", _set.Opacity1F);

            this.rainCones[1].SetActive(_set.ActivateNear);
            this.rainConesMaterials[1].SetVector("_SpeedXYScaleZW", _set.SpeedXyScaleZw);
            this.rainConesMaterials[1].SetVector("_Opacity0", _set.Opacity0);
            this.rainConesMaterials[1].SetVector("_Opacity1", _set.Opacity1);
    
            // If aquaplaning is applied, the cone settings above are kept, but reflection is left
            // as it is and the method returns early.
            foreach (var env in environment.EnvironmentConfig.ModifiersApplied)
            {
                if (env is AquaplaningModifier)
                {
                    logger.Log(logTag, "El hail se ha activado: " + modifierEnvironment.ConfigurationId);
                   
                    return;
                }
            }

            if (camera == null)
                return;
            for (int i = 0; i < camera.EnvironmentCameras.Length; i++)
            {
                // _profile is reused as scratch for each camera, and a camera with a null profile
                // is skipped.
                _profile = camera.EnvironmentCameras[i].GetComponent<PostProcessingBehaviour>().profile;

                if (_profile != null)
                {
                    _profile.screenSpaceReflection.enabled = true;
                }
            }

            logger.Log(logTag, "HailEffectsHandler se ha activado: " + modifierEnvironment.ConfigurationId);
         
        }

        public override void Revert(IEnvironmentService environment, ILogicCamera camera)
        {
            // Same check as Apply: while aquaplaning is applied, reflection is not switched off
            // here.
            foreach (var env in environment.EnvironmentConfig.ModifiersApplied)
            {
                if (env is AquaplaningModifier)
                {
                    logger.Log(logTag, "El hail se ha desactivado");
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
            logger.Log(logTag, "HailEffectsHandler se ha desactivado");
        }
    }
}
