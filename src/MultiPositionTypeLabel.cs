/// <summary>
/// specify the mode label corresponding to <see cref="MultiPositionType"/>
/// </summary>
public enum MultiPositionTypeLabel
{
     /// <summary>
     /// for label MultiPositionType_SingleSource
     /// </summary>
     Simple_Mode = 0,

    /// <summary>
    /// additional mode for label MultiPositionType_MultiSources
    /// </summary>
    Large_Mode,

    /// <summary>
    /// mode for label MultiPositionType_MultiSources and
    /// MultiPositionType_MultiDirections
    /// </summary>
    MultiPosition_Mode
}
