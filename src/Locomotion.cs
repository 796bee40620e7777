using UnityEngine;

/// <summary>
/// Drives a walking character's animator: its "Speed" (0 still, 1 full walk) and "Direction" (the
/// turn in degrees) parameters.
/// </summary>
public class Locomotion
{
    private static readonly int SpeedId = Animator.StringToHash("Speed");
    private static readonly int DirectionId = Animator.StringToHash("Direction");

    private readonly Animator animator;

    public Locomotion(Animator animator)
    {
        this.animator = animator;
    }

    public void Do(float speed, float direction)
    {
        animator.SetFloat(SpeedId, speed);
        animator.SetFloat(DirectionId, direction);
    }
}
