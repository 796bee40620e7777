/*
 * Three background mask quality levels, Low1024 at zero through High4096 at two.
 */
namespace AwesomeTechnologies.Utility
{
    public enum BackgroundMaskQuality
    {
        Low1024,
        Normal2048,
        High4096
    }
}
