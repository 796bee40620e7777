/*
 * Serializable steepness setting mode, Simple at zero or Advanced at one.
 */
namespace AwesomeTechnologies
{
    using System;

    [Serializable]
    public enum VegetationSteepnessType
    {
        Simple,
        Advanced
    }
}
