using System.Linq;
using UnityEngine;

/// <summary>
/// Registers the front and back wheels of a traffic vehicle as network children, so the transform
/// syncs carry their turning and steering.
/// </summary>
public class TrafficVehicleWheelSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<SMKTrafficVehicleGraphicsDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        SMKTrafficVehicleGraphicsDescriptor descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
        foreach (Transform wheel in descriptor.FrontWheels.Concat(descriptor.BackWheels))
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
