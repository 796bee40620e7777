/*
 * Exposes the inspector-assigned front and back wheel colliders and the main collider of a traffic
 * vehicle for other code to read. Disabling it does nothing extra.
 */
using System.Collections.Generic;
using UnityEngine;

public class SMKTrafficVehiclePhysicsDescriptor : SMKBehaviour
{
    [SerializeField]
    private List<WheelCollider> _frontWheels;
    public List<WheelCollider> FrontWheels { get { return this._frontWheels; } }

    [SerializeField]
    private List<WheelCollider> _backWheels;
    public List<WheelCollider> BackWheels { get { return this._backWheels; } }

    [SerializeField]
    private Collider _collider;
    public Collider VehicleCollider { get { return this._collider; } }

    public override void SMKOnDisable()
    {

    }
}
