/*
 * Byte-backed frame rate levels Normal, Warning and Critical, numbered zero to two.
 */
namespace CodeStage.AdvancedFPSCounter
{
    public enum FPSLevel : byte
    {
        Normal,
        Warning,
        Critical
    }
}
