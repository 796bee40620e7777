/*
 * Compile-time string constants used as localization keys for weather, daytime and road-condition
 * labels.
 */
namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Because these are const, each value is copied into calling assemblies at build time, so
    /// changing one means rebuilding those assemblies.
    /// </summary>
    public static class EnvironmentLocalizationKeys
    {
        public const string LOC_FOGGY = "menu_foggy";
        public const string LOC_AQUAPLANNING = "menu_aquaplaning";
        public const string LOC_OIL = "menu_pi_oil";
        public const string LOC_ICY = "menu_frozen";
        public const string LOC_WIND = "menu_windy";
        public const string LOC_HAIL = "menu_hail";
        public const string LOC_RAIN = "menu_rainy";
        public const string LOC_CLOUDY = "menu_cloudy";
        public const string LOC_SUNNY = "menu_sunny";
        public const string LOC_DAWN = "menu_day_time_dawn";
        public const string LOC_DAY = "menu_day_time_day";
        public const string LOC_DUSK = "menu_day_time_dusk";
        public const string LOC_NIGHT = "menu_day_time_night";
        public const string LOC_DEGRADED_ASPHALT = "menu_pi_badnessasphalt";
        public const string LOC_SNOW = "menu_pi_snow";
        /// <summary>
        /// Unlike the other keys, this one does not follow the menu_ prefix pattern.
        /// </summary>
        public const string LOC_DUST_CLOUD = "Locution_0745";
    }
}
