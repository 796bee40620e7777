namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The motorbike rider's view: the head offset of the pivot type, leaning with the bike.
    /// </summary>
    public class MotorBikeDriverBehaviourData : AbstractCameraBehaviourData
    {
    }
}
