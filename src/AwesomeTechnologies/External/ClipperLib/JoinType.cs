/*
 * Three join kinds, square, round and miter, with square as zero.
 */
namespace AwesomeTechnologies.External.ClipperLib
{
    public enum JoinType { jtSquare, jtRound, jtMiter };
};
