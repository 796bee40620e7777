namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Hail modifier holding one preset per intensity for the precipitation cones and the windshield.
    /// </summary>
    public class HailModifier : PrecipitationModifier
    {
        private HailModifier()
        {
            _modifierType = TModifiers.HAIL;
        }

        #region VARIABLES

        public override string Folder {
            get { return ModifierPaths.Hail; }
        }

        public override int EventID {
            get { return (int)ENVIRONMENT_EVENT_ID.HAIL; }
        }

        public override string LocalizationKey {
            get { return EnvironmentLocalizationKeys.LOC_HAIL; }
        }

        #endregion
    }
}
