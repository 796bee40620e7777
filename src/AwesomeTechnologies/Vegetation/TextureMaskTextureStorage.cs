/*
 * Serializable choice between two places where a texture mask texture is stored.
 */
namespace AwesomeTechnologies.Vegetation
{
    using System;

    [Serializable]
    public enum TextureMaskTextureStorage
    {
        VegetationPackage,
        VegetationSystem
    }
}
