/// <summary>
/// specify the position in multi position mode
/// </summary>
public enum MultiPositionType
{
     /// <summary>
     /// single position with single audio source
     /// </summary>
     MultiPositionType_SingleSource = 0,

     /// <summary>
     /// multiple positions with multiple audio sources
     /// </summary>
     MultiPositionType_MultiSources,
     
     /// <summary>
     /// same position with multiple audio sources.
     /// Keep the multiple audio sources at the same position
     /// and have some angle between 0 - 360
     /// </summary>
     MultiPositionType_MultiDirections
}
