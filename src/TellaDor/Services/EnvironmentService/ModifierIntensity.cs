namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Index of a modifier's preset per intensity; the same order as TIntensity.
    /// </summary>
    public enum ModifierIntensity
    {
        NONE,
        LOW,
        MODERATE,
        HIGH
    }
}
