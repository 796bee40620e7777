/*
 * Tells normal meshes from billboard meshes; Normal is the zero default.
 */
namespace AwesomeTechnologies
{
    public enum MeshType
    {
        Normal,
        Billboard
    }
}
