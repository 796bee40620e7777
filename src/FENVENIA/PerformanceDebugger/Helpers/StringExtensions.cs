namespace FENVENIA.PerformanceDebugger.Helpers
{
    /// <summary>
    /// String helpers of the debugger's windows.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The name with the extension after a dot: "CamerasConfig0" and "csv" give
        /// "CamerasConfig0.csv".
        /// </summary>
        public static string AddExtension(this string value, string extension)
        {
            return value + "." + extension;
        }
    }
}
