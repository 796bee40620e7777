using UnityEngine;

/// <summary>
/// Registers the wheels of a vehicle model as network children, so the transform syncs carry
/// their turning and steering; motorbikes have their own (MotorBikeWheelSync).
/// </summary>
public class VehicleWheelSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        WheelsDescriptor wheels = GetComponent<WheelsDescriptor>();
        return ObjectUtil.IsNotNull(wheels) && !(wheels is MotorbikeWheelDescriptor);
    }

    protected override void AddBehaviourToGameObject()
    {
        foreach (Transform wheel in GetComponent<WheelsDescriptor>().GetAllTransformWheels())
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
