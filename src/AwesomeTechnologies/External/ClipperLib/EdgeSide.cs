/*
 * Internal edge side marker, left or right, with left as zero.
 */
namespace AwesomeTechnologies.External.ClipperLib
{
    internal enum EdgeSide { esLeft, esRight };
}
