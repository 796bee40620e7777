/// <summary>
/// Steering modes front, crab and four-wheel, with front as zero and default.
/// </summary>
public enum TSteeringType
{
    STEERING_FRONT,
    STEERING_CRAB,
    STEERING_4WHEELS
}
