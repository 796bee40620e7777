/*
 * Serializable scale setting mode, Simple at zero or Advanced at one.
 */
namespace AwesomeTechnologies
{
    using System;

    [Serializable]
    public enum VegetationScaleType
    {
        Simple,
        Advanced
    }
}
