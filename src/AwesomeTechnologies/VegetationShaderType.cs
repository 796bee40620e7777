/*
 * Serializable shader families, Standard at zero through VegetationStudioGrass at three.
 */
namespace AwesomeTechnologies
{
    using System;

    [Serializable]
    public enum VegetationShaderType
    {
        Standard,
        Other,
        Speedtree,
        VegetationStudioGrass
    }
}
