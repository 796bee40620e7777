using UnityEngine;

/// <summary>
/// Registers the wheels of a motorbike model as network children, so the transform syncs carry
/// their turning.
/// </summary>
public class MotorBikeWheelSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<MotorbikeWheelDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        foreach (Transform wheel in GetComponent<MotorbikeWheelDescriptor>().GetAllTransformWheels())
        {
            NetGameObjectUtils.AddNetChild(gameObject, wheel.gameObject, true);
        }
    }

    protected override void DefaultConfiguration()
    {
        // Destroys itself once configured: the transform syncs do the sending.
        DestroyImmediate(this, true);
    }
}
