/*
 * At Start, connects the pivot's ConfigurableJoint to the cached rigidbody of the vehicle held by
 * the VPPIntegration in a parent; Awake must first find the CameraPivotDescritor on the same
 * object.
 */
using UnityEngine;



public class CameraPivotHandler : MonoBehaviour {

    private CameraPivotDescritor cameraPivotDescritor = null;



    void Awake() {

        cameraPivotDescritor = GetComponent<CameraPivotDescritor>();

    }



    void Start() {

        ResolveRigibdobyAtJoint();

    }



    public void ResolveRigibdobyAtJoint() {
        var vpp = this.GetComponentInParent<VPPIntegration>();
        VehiclePhysics.VehicleBase base_ = vpp.vehicle;
        Rigidbody rigidbdoy = base_.cachedRigidbody;
        cameraPivotDescritor.joint.connectedBody = rigidbdoy;

    }

}
