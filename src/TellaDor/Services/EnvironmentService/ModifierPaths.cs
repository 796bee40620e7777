/*
 * Builds the resource folder names of the environment modifiers as constants that share one common
 * root.
 */
namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Folders of the modifier settings files, one per modifier kind, under the resources.
    /// </summary>
    public static class ModifierPaths
    {
        /// <summary>
        /// The trailing slash makes each name a subfolder, for example "Environment/Modifiers/Oil".
        /// </summary>
        private const string Root = "Environment/Modifiers/";

        public const string Ambient = Root + "Ambient";
        public const string ArtificialLight = Root + "ArtificialLight";
        public const string Aquaplaning = Root + "Aquaplaning";
        public const string DegradedAsphalt = Root + "DegradedAsphalt";
        public const string Fog = Root + "Fog";
        public const string Hail = Root + "Hail";
        public const string Oil = Root + "Oil";
        public const string Rainy = Root + "Rainy";
        public const string Snow = Root + "Snow";
        public const string Wind = Root + "Wind";
    }
}
