/*
 * Internal two-way direction, with right-to-left as zero and the default.
 */
namespace AwesomeTechnologies.External.ClipperLib
{
    internal enum Direction { dRightToLeft, dLeftToRight };
};
