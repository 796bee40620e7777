/*
 * Marks each asset of this kind as FOG and gives the folder, event id and localisation key that
 * the base preset and the environment listeners read.
 */
namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Fog preset; it is switched on and off as a whole, with no intensity.
    /// </summary>
    public class FogModifier : ModifierEnvironment
    {
        /// <summary>
        /// ModifierType returns the value set here, since the base class leaves _modifierType
        /// unset.
        /// </summary>
        private FogModifier()
        {
            _modifierType = TModifiers.FOG;
        }

        public override TModifiers ModifierType
        {
            get { return _modifierType; }
        }

        public override TIntensity DefaultIntensity
        {
            get { return TIntensity.NONE; }
        }

        /// <summary>
        /// The base Path joins this folder with the asset's name.
        /// </summary>
        public override string Folder
        {
            get { return ModifierPaths.Fog; }
        }

        public override int EventID
        {
            get { return (int)ENVIRONMENT_EVENT_ID.FOGGY; }
        }

        public override string LocalizationKey
        {
            get { return EnvironmentLocalizationKeys.LOC_FOGGY; }
        }
    }
}
