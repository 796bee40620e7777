/*
 * Marks a polygon as subject or clip, with subject as zero.
 */
namespace AwesomeTechnologies.External.ClipperLib
{
    public enum PolyType { ptSubject, ptClip };
};
