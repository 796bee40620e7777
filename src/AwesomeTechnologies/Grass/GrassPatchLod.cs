/*
 * Three grass patch detail levels, from Lod0 at zero to Lod2.
 */
namespace AwesomeTechnologies.Grass
{
    public enum GrassPatchLod
    {
        Lod0,
        Lod1,
        Lod2
    }
}
