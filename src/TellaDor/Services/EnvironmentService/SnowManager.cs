/*
 * Applies snow by writing a preset's values into global shader properties, so every shader that
 * reads those names picks them up at once. Initialize tags the manager as the SNOW manager. Apply
 * and SetModifier both cast the modifier to SnowModifier and select a Sets entry by using an
 * intensity, cast to int, as an index into SetsModifier. Both then write the globals, log, and
 * return that entry's needed modifiers. Apply uses the configured current intensity and writes
 * every value, while SetModifier takes the intensity as an argument and skips values that are
 * zero. Revert writes 0 to each float global and black to the covering color.
 */
using TellaDor.Services.EnvironmentService;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class SnowManager : ModifiersManager
    {
        #region Constants

        /// <summary>
        /// Zero value that Revert writes to each float global.
        /// </summary>
        private const float zerof = 0f;

        #endregion Constants

        public SnowManager()
        {
        }

        public override void Initialize()
        {
            _modifierManagerType = TModifiers.SNOW;
        }

        public override List<ModifierEnvironment> Apply(IModifierEnvironment modifierEnvironment)
        {
            // A direct cast, so passing any other modifier type throws InvalidCastException.
            var snowEnvironment = (SnowModifier)modifierEnvironment;
            // The intensity's underlying number is the list index: an intensity of value 2 reads
            // SetsModifier[2]. The list needs an entry for every intensity in enum order,
            // otherwise the List indexer throws ArgumentOutOfRangeException.
            var ajustes = snowEnvironment.SetsModifier[(int)_envService.EnvironmentConfig.CurrentIntensity];

            // All ten globals are written, zeros included, so this replaces whatever an earlier
            // Apply or SetModifier left behind.
            Shader.SetGlobalFloat("_SnowIntensity", ajustes.SnowIntensity);
            Shader.SetGlobalFloat("_SnowConeIntensity", ajustes.SnowConeIntensity);
            Shader.SetGlobalFloat("_SnowGlassIntensity", ajustes.SnowGlassIntensity);
            Shader.SetGlobalFloat("_Winter", ajustes.WinterIntensity);
            Shader.SetGlobalFloat("_Covering", ajustes.Covering);
            Shader.SetGlobalFloat("_CoveringDensity", ajustes.CoveringDensity);
            Shader.SetGlobalColor("_CoveringColor", ajustes.CoveringColor);
            Shader.SetGlobalFloat("_SpecularCoveringIntensity", ajustes.SpecularCoveringIntensity);
            Shader.SetGlobalFloat("_GlossCoveringIntensity", ajustes.GlossCoveringIntensity);
            Shader.SetGlobalFloat("_StaticRainIntensity", ajustes.StaticRainIntensity);

            logger.Log(logTag, "El snow se ha activado: " + modifierEnvironment.ConfigurationId + " " +
                _envService.EnvironmentConfig.CurrentIntensity);

            // Returns the selected entry's own list, not a copy.
            return ajustes.ModifiersNeeded;
        }

        public override void Revert()
        {
            Shader.SetGlobalFloat("_SnowIntensity", zerof);
            Shader.SetGlobalFloat("_SnowConeIntensity", zerof);
            Shader.SetGlobalFloat("_SnowGlassIntensity", zerof);
            Shader.SetGlobalFloat("_Winter", zerof);
            Shader.SetGlobalFloat("_Covering", zerof);
            Shader.SetGlobalFloat("_CoveringDensity", zerof);
            // Color.black has alpha 1, so this is opaque black, not an all-zero color.
            Shader.SetGlobalColor("_CoveringColor", Color.black);
            Shader.SetGlobalFloat("_SpecularCoveringIntensity", zerof);
            Shader.SetGlobalFloat("_GlossCoveringIntensity", zerof);
            Shader.SetGlobalFloat("_StaticRainIntensity", zerof);

            logger.Log(logTag, "El snow se ha desactivado: ");
        }

        public override List<ModifierEnvironment> SetModifier(IModifierEnvironment modifierEnvironment, TIntensity intensity)
        {
            var snowEnvironment = (SnowModifier)modifierEnvironment;
            var ajustes = snowEnvironment.SetsModifier[(int)intensity];

            // Zero values are skipped rather than written, so those globals keep their current
            // value. If Apply left _Winter at 0.8 and this entry has WinterIntensity 0, _Winter
            // stays 0.8. Call Revert first when every global should start from zero.
            if (ajustes.SnowIntensity != 0)
            {
                Shader.SetGlobalFloat("_SnowIntensity", ajustes.SnowIntensity);
            }
            if (ajustes.SnowConeIntensity != 0)
            {
                Shader.SetGlobalFloat("_SnowConeIntensity", ajustes.SnowConeIntensity);
            }
            if (ajustes.SnowGlassIntensity != 0)
            {
                Shader.SetGlobalFloat("_SnowGlassIntensity", ajustes.SnowGlassIntensity);
            }
            if (ajustes.WinterIntensity != 0)
            {
                Shader.SetGlobalFloat("_Winter", ajustes.WinterIntensity);
            }
            if (ajustes.Covering != 0)
            {
                Shader.SetGlobalFloat("_Covering", ajustes.Covering);
            }
            if (ajustes.CoveringDensity != 0)
            {
                Shader.SetGlobalFloat("_CoveringDensity", ajustes.CoveringDensity);
            }
            // Written without a zero check, so the color always follows the chosen entry, even
            // when that entry's color is black or fully transparent.
            Shader.SetGlobalColor("_CoveringColor", ajustes.CoveringColor);
            if (ajustes.SpecularCoveringIntensity != 0)
            {
                Shader.SetGlobalFloat("_SpecularCoveringIntensity", ajustes.SpecularCoveringIntensity);
            }
            if (ajustes.GlossCoveringIntensity != 0)
            {
                Shader.SetGlobalFloat("_GlossCoveringIntensity", ajustes.GlossCoveringIntensity);
            }
            if (ajustes.StaticRainIntensity != 0)
            {
                Shader.SetGlobalFloat("_StaticRainIntensity", ajustes.StaticRainIntensity);
            }

            logger.Log(logTag, "El modificador se ha activado: " + modifierEnvironment.ConfigurationId + " " +
                intensity);

            return ajustes.ModifiersNeeded;
        }
    }
}
