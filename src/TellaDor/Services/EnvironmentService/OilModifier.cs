/*
 * Describes the oil modifier: its kind, default intensity, resource folder, event id and
 * localization key, all fixed values read through the base class's overridable properties.
 */
namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Oil-on-the-road preset; it is switched on and off as a whole, with no intensity.
    /// </summary>
    public class OilModifier : ModifierEnvironment
    {
        /// <summary>
        /// Because the constructor is private, code outside this class cannot create an instance
        /// with new.
        /// </summary>
        private OilModifier()
        {
            // Sets the base field that ModifierType returns.
            _modifierType = TModifiers.OIL;
        }

        public override TModifiers ModifierType
        {
            get { return _modifierType; }
        }

        public override TIntensity DefaultIntensity
        {
            // NONE, since oil has no intensity levels.
            get { return TIntensity.NONE; }
        }

        public override string Folder
        {
            get { return ModifierPaths.Oil; }
        }

        public override int EventID
        {
            get { return (int)ENVIRONMENT_EVENT_ID.OIL; }
        }

        public override string LocalizationKey
        {
            get { return EnvironmentLocalizationKeys.LOC_OIL; }
        }
    }
}
