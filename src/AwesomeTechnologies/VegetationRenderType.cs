/*
 * Serializable render path choice; Instanced is zero and so the default.
 */
namespace AwesomeTechnologies
{
    using System;

    [Serializable]
    public enum VegetationRenderType
    {
        Instanced,
        Normal,
        InstancedIndirect
    }
}
