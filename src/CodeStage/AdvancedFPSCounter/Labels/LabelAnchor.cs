/*
 * Byte-backed label anchor positions; the six values run from zero to five.
 */
namespace CodeStage.AdvancedFPSCounter.Labels
{
    public enum LabelAnchor : byte
    {
        UpperLeft,
        UpperRight,
        LowerLeft,
        LowerRight,
        UpperCenter,
        LowerCenter
    }
}
