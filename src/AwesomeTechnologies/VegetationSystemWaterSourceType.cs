/*
 * Three water source choices, with Manual as zero and the default.
 */
namespace AwesomeTechnologies
{
    public enum VegetationSystemWaterSourceType
    {
        Manual,
        FollowTransform,
        VegetationSystem
    }
}
