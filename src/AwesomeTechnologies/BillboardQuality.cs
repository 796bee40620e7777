/*
 * Serializable billboard quality levels; each 3D value is its plain counterpart plus four.
 */
namespace AwesomeTechnologies
{
    using System;

    [Serializable]
    public enum BillboardQuality
    {
        Normal = 0,
        High = 1,
        Max = 2,
        Normal3D = 4,
        High3D = 5,
        Max3D = 6
    }
}
