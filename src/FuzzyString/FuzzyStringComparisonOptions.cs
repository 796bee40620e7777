namespace FuzzyString
{
    /// <summary>
    /// The algorithms used by the library to calculate string distance, ratio, and similarity
    /// </summary>
    public enum FuzzyStringComparisonOptions
    {
        /// <summary>
        /// This is not a [Flags] enum: UseJaccardDistance | UseJaroDistance gives 3, which is
        /// UseJaroWinklerDistance. CaseSensitive is 12.
        /// </summary>
        UseHammingDistance,
        UseJaccardDistance,
        UseJaroDistance,
        UseJaroWinklerDistance,
        UseLevenshteinDistance,
        UseLongestCommonSubsequence,
        UseLongestCommonSubstring,
        UseNormalizedLevenshteinDistance,
        UseOverlapCoefficient,
        UseRatcliffObershelpSimilarity,
        UseSorensenDiceDistance,
        UseTanimotoCoefficient,
        CaseSensitive

    }
}
