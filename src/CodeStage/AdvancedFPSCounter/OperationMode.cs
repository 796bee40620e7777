/*
 * Byte-backed operation modes, Disabled at zero through Normal at two.
 */
namespace CodeStage.AdvancedFPSCounter
{
    public enum OperationMode : byte
    {
        Disabled,
        Background,
        Normal
    }
}
