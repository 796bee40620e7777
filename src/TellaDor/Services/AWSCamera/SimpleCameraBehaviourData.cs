namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// A behaviour that only needs its target (parent, clone, free).
    /// </summary>
    public class SimpleCameraBehaviourData : AbstractCameraBehaviourData
    {
    }
}
