namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Helpers over the environment modifiers.
    /// </summary>
    public static class EnvironmentUtils
    {
        /// <summary>
        /// The modifier kinds, as told over the network; Invalid stands for no modifier.
        /// </summary>
        public enum ModifierType
        {
            Invalid = -1,
            Ambient,
            ArtificialLights,
            Aquaplaning,
            DegradedAsphalt,
            Fog,
            Hail,
            Icy,
            Oil,
            Rainy,
            Snow,
            Wind
        }

        /// <summary>
        /// The kind of the modifier, in TModifiers order; Invalid for null.
        /// </summary>
        public static ModifierType GetModifierType(IModifierEnvironment modifier)
        {
            if (ObjectUtil.IsNull(modifier))
                return ModifierType.Invalid;
            return (ModifierType)(int)modifier.ModifierType;
        }
    }
}
