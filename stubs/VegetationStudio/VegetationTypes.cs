// Stand-in for the vegetation package's types (AwesomeTechnologies) that the project's own vegetation
// files name: a vegetation cell and a terrain texture description. Nothing uses their members, so they
// are declared without any.
namespace AwesomeTechnologies
{
    public class VegetationCell
    {
    }

    public class TerrainTextureInfo
    {
    }
}
