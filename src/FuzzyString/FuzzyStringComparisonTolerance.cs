namespace FuzzyString
{
    /// <summary>
    /// The levels of comparison tolerance that FuzzyString can provide for string comparison
    /// </summary>
    public enum FuzzyStringComparisonTolerance
    {
        /// <summary>
        /// The comparison requires the most similarity between two strings
        /// </summary>
        Strong,

        /// <summary>
        /// The comparison requires average similarity
        /// </summary>
        Normal,

        /// <summary>
        /// The comparison requires the least similarity
        /// </summary>
        Weak,

        /// <summary>
        /// Allows you to specify your own value for tolerance
        /// </summary>
        Manual
    }
}
