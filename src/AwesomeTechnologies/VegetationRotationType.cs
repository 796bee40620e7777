/*
 * Serializable rotation modes; RotateY is zero and NoRotation is four.
 */
namespace AwesomeTechnologies
{
    using System;

    [Serializable]
    public enum VegetationRotationType
    {
        RotateY,
        RotateXYZ,
        FollowTerrain,
        FollowTerrainScale,
        NoRotation
    }
}
