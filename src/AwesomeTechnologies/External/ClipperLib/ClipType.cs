/*
 * Four boolean clipping operations, numbered zero to three in declared order.
 */
namespace AwesomeTechnologies.External.ClipperLib
{
    public enum ClipType
    {
        ctIntersection,
        ctUnion,
        ctDifference,
        ctXor
    };
};
