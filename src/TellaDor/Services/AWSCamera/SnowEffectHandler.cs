/*
 * Drives the snow look of the camera's environment-effects cone. The constructor takes the cone
 * object and prepares it with InitializeRainCone. Apply picks the SnowModifier set for the current
 * intensity, switches the far and near cones on or off, and feeds each its speed/scale and opacity
 * vectors. Revert only logs.
 */
namespace TellaDor.Services.AWSCamera
{
    using UnityEngine;

    using TellaDor.Services.EnvironmentService;
    
    public class SnowEffectHandler : AbstractCameraEffectHandler
    {
        private const string logTag = nameof(SnowEffectHandler);

        private GameObject RainCone;

        private TModifiers _modifierManagerType = TModifiers.SNOW;

        private SnowModifier.Sets _set;

		public override TModifiers TModifiers { get { return _modifierManagerType; } }

		public SnowEffectHandler(EnvironmentEffectsRoot environmentEffectsCone)
        {
			RainCone = environmentEffectsCone.gameObject;

			InitializeRainCone(RainCone);
        }

        public override void Apply(IEnvironmentService environment, IModifierEnvironment modifierEnvironment, ILogicCamera camera)
        {
            // The cast throws InvalidCastException for a non-SnowModifier. The intensity enum
            // value is used directly as the array index, so SetsModifier needs one set per
            // intensity level, in enum order.
            var snowModifier = (SnowModifier)modifierEnvironment;

			//fetch the material settings from the environment modifier according to environment intensity

			_set = snowModifier.SetsModifier[(int)environment.EnvironmentConfig.CurrentIntensity];

			// Index 0 is driven as the far cone with the F-suffixed values, and index 1 as the
			// near cone.
			rainCones[0].SetActive(_set.ActivateFar);
            rainConesMaterials[0].SetVector("_SpeedXYScaleZW", _set.SpeedXyScaleZwF);
            rainConesMaterials[0].SetVector("_Opacity0", _set.Opacity0F);
            rainConesMaterials[0].SetVector("_Opacity1", _set.Opacity1F);
			
			rainCones[1].SetActive(_set.ActivateNear);
            rainConesMaterials[1].SetVector("_SpeedXYScaleZW", _set.SpeedXyScaleZw);
            rainConesMaterials[1].SetVector("_Opacity0", _set.Opacity0);
            rainConesMaterials[1].SetVector("_Opacity1", _set.Opacity1);


			logger.Log(logTag, "SnowEffectHandler se ha activado: " + modifierEnvironment.ConfigurationId);
        }

        public override void Revert(IEnvironmentService environment, ILogicCamera camera)
        {
			logger.Log(logTag, "SnowEffectHandler se ha desactivado: ");
        }

    }
}
