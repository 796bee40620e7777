namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// A behaviour that follows its target at the offset of its pivot.
    /// </summary>
    public class FollowTransformBehaviourData : AbstractCameraBehaviourData
    {
    }
}
