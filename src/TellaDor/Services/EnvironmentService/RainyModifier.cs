namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Rain modifier holding one preset per intensity for the precipitation cones and the windshield.
    /// </summary>
    public class RainyModifier : PrecipitationModifier
    {
        private RainyModifier()
        {
            _modifierType = TModifiers.RAINY;
        }

        #region VARIABLES

        public override string Folder {
            get { return ModifierPaths.Rainy; }
        }

        public override int EventID {
            get { return (int)ENVIRONMENT_EVENT_ID.RAIN; }
        }

        public override string LocalizationKey {
            get { return EnvironmentLocalizationKeys.LOC_RAIN; }
        }

        #endregion
    }
}
