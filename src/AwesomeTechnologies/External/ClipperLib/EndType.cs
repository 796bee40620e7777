/*
 * Five end kinds: two closed ones and three open ones, numbered zero to four.
 */
namespace AwesomeTechnologies.External.ClipperLib
{
    public enum EndType
    {
        etClosedPolygon,
        etClosedLine,
        etOpenButt,
        etOpenSquare,
        etOpenRound
    };
};
