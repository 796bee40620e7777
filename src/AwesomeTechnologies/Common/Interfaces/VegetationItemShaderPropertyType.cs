/*
 * Serializable tag saying whether a shader property is an integer or float.
 */
namespace AwesomeTechnologies.Common.Interfaces
{
    using System;

    [Serializable]
    public enum VegetationItemShaderPropertyType
    {
        Int,
        Float
    }
}
