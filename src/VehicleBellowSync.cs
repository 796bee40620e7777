/*
 * Turns every direct child of the "root" transform into a networked child of this object when a
 * BellowsDescriptor and a "root" child both exist. DefaultConfiguration instead removes this
 * component at once, and serialization adds nothing beyond the base class.
 */
using UnityEngine;
using UnityEngine.Networking;

public  class VehicleBellowSync : NetAuthorityBehaviour {

    protected override bool     ShouldAddBehaviour()                { BellowsDescriptor descriptor  = GetComponent<BellowsDescriptor>() ; Transform child= transform.FindChildByName("root"); return (!ObjectUtil.IsNull(descriptor) && !ObjectUtil.IsNull(child)); }
    protected override void     AddBehaviourToGameObject() {

        Transform child     = transform.FindChildByName("root")         ;
        // Looping over a Transform gives only its direct children, so deeper descendants are not
        // registered one by one.
        foreach(Transform t in child) {

            NetGameObjectUtils.AddNetChild(gameObject,t.gameObject,true);
        }
    }

    protected override void     DefaultConfiguration() {

        DestroyImmediate(this,true);
    }

    /** Ojo cuidado, este código está modificado manualmente **/
    private void UNetVersion() {}

    public override bool OnSerialize  (NetworkWriter writer, bool forceAll) {

        bool flag = false;
        bool flag1 = base.OnSerialize(writer, forceAll);

        return flag | flag1;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {

        base.OnDeserialize (reader, initialState);
    }
}
