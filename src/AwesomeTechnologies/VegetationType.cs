/*
 * Serializable vegetation categories, from Grass at zero to LargeObjects at four.
 */
namespace AwesomeTechnologies
{
    using System;

    [Serializable]
    public enum VegetationType
    {
        Grass,
        Plant,
        Tree,
        Objects,
        LargeObjects
    }
}
