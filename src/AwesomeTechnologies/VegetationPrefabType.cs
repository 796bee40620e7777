/*
 * Serializable prefab kind, Mesh at zero or Texture at one.
 */
namespace AwesomeTechnologies
{
    using System;

    [Serializable]
    public enum VegetationPrefabType
    {
        Mesh,
        Texture
    }
}
