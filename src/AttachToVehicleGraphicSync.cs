/*
 * Gives an object a shared parent across the network: each NetUpdate reads the network id of the
 * main vehicle's 3D model and sends it through CmdSendParent, and the server passes it on to every
 * client through RpcReceiveParent. Copies without authority look up that id locally, parent their
 * transform to the object found and snap to its origin. On those copies, KeepOriented re-snaps
 * every 60 seconds in case the local pose drifts. ShouldAddBehaviour picks which objects get the
 * component, and AddBehaviourToGameObject caches the NetworkTransform and sets keepOn for the
 * P_SnowPlow layer.
 */
using UnityEngine;
using Zenject;
using System.Collections;
using UnityEngine.Networking;
using VehicleDynamics;

public class AttachToVehicleGraphicSync : NetAuthorityBehaviour
{

	[Inject] private IVehicleService vehicleService;
	[SerializeField] private NetworkTransform netTransform;
	
	/// <summary>
	/// On the sender, this caches the vehicle id it sends; on receivers, it holds the id currently
	/// used as parent. Invalid means no parent.
	/// </summary>
	private NetworkInstanceId lastId = NetworkInstanceId.Invalid;
	public bool keepOn = false;

	protected override void NetStart() {
		base.NetStart();
		var nt = GetComponent<NetworkTransform>();
		// Unless keepOn is set, NetworkTransform sync is turned off and the position comes from
		// the parent; an object synced by TransformSync has none.
		if (!keepOn && ObjectUtil.IsNotNull(nt)) {
			nt.enabled = false;
			nt.sendInterval = 0f;
		}
		StartCoroutine(KeepOriented());
	}

	protected override void NetUpdate() {
		if (ObjectUtil.IsNull(vehicleService.MainVehicle) || !vehicleService.MainVehicle.IsReady) {
			return;
		}
		
		// The id is read only while lastId is still Invalid, so every later update resends the
		// cached value.
		if (lastId == NetworkInstanceId.Invalid) {
			lastId = vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId;
		}
		CallCmdSendParent(lastId);
	}

	[Command(channel = 5)]
	private void CmdSendParent(NetworkInstanceId id) {
		CallRpcReceiveParent(id);
	}
	
	[ClientRpc(channel = 5)]
	private void RpcReceiveParent(NetworkInstanceId id) {
		// The RPC also reaches the copy that has authority, which already has its own transform,
		// so it does nothing there.
		if (hasAuthority) {
			return;
		}
		SetParentship(id);
	}
	
	private void SetParentship(NetworkInstanceId id){
        // The same id arrives on every update, so repeats return here and the object is not
        // re-parented each time.
        if (id == lastId) {
            return;
        }
        GameObject parentObj = ClientScene.FindLocalObject(id);
        // If the parent is not spawned on this client yet, lastId stays unchanged, so the next
        // repeat of the same id tries again.
        if (id != NetworkInstanceId.Invalid && parentObj == null) {
            return;
        }
        lastId = id;
		// An Invalid id detaches the object and turns its NetworkTransform back on, so position
		// sync takes over again.
		if (lastId == NetworkInstanceId.Invalid) {
			transform.parent = null;
			netTransform.enabled = true;
			return;
		}
		transform.parent = parentObj.transform;
		SetToIdentity();
	}

	private IEnumerator KeepOriented() {
		var seconds = new WaitForSeconds(60);
		while (true) {
			if (hasAuthority) {
				yield break;
			}

            // With no parent, this adds one more 60-second wait before the snap.
            if(ObjectUtil.IsNull(this.transform.parent)) {
			    yield return seconds;
            }
			SetToIdentity();
			yield return seconds;
		}
	}

	private void SetToIdentity() {
		// The snap only happens past a threshold. A local offset of (0.5, 0, 0) or a 3-degree turn
		// is left as is; an offset of (2, 0, 0) resets to zero.
		if (Vector3.Distance(transform.localPosition, Vector3.zero) > 1) {
			transform.localPosition = Vector3.zero;
		}
		if(Quaternion.Angle(transform.localRotation, Quaternion.identity) > 5) {
			transform.localRotation = Quaternion.identity;
		}
	}

	protected override bool ShouldAddBehaviour() {
		// Matches objects whose name contains ExtCam, objects with a VehicleLightsDescriptor or
		// DustCloud, and objects on the P_SnowPlow layer.
		return name.Contains("ExtCam") || 
			ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>()) ||
			GetComponent<DustCloud>() ||
			gameObject.layer.Equals(LayerMask.NameToLayer("P_SnowPlow"));
	}

	protected override void AddBehaviourToGameObject() {
		netTransform = GetComponent<NetworkTransform>();
		if (gameObject.layer.Equals(LayerMask.NameToLayer("P_SnowPlow"))) {
			keepOn = true;
		}
	}

	protected override void DefaultConfiguration() {
		sendRate = 1;
	}

	#region Remote calls

	private static int kCmdCmdSendParent;
	private static int kRpcRpcReceiveParent;

	public void CallCmdSendParent(NetworkInstanceId id) {
		// A host runs the command itself.
		if (isServer) {
			CmdSendParent(id);
			return;
		}
		// Message layout: a short of 0 that reserves space, the message type, the packed command
		// hash, this object's netId, then the argument. The receiver reads the argument back with
		// ReadNetworkId.
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write(MsgType.Command);
		writer.WritePackedUInt32((uint)kCmdCmdSendParent);
		writer.Write(netId);
		writer.Write(id);
		SendCommandInternal(writer, 5, "CmdSendParent");
	}

	public void CallRpcReceiveParent(NetworkInstanceId id) {
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write(MsgType.Rpc);
		writer.WritePackedUInt32((uint)kRpcRpcReceiveParent);
		writer.Write(netId);
		writer.Write(id);
		SendRPCInternal(writer, 5, "RpcReceiveParent");
	}

	static AttachToVehicleGraphicSync() {
		// The same numbers on every machine: commands and RPCs are dispatched by them.
		kCmdCmdSendParent = -1539946126;
		RegisterCommandDelegate(typeof(AttachToVehicleGraphicSync), kCmdCmdSendParent,
			(obj, reader) => ((AttachToVehicleGraphicSync)obj).CmdSendParent(reader.ReadNetworkId()));

		kRpcRpcReceiveParent = 1386436651;
		RegisterRpcDelegate(typeof(AttachToVehicleGraphicSync), kRpcRpcReceiveParent,
			(obj, reader) => ((AttachToVehicleGraphicSync)obj).RpcReceiveParent(reader.ReadNetworkId()));
	}

	#endregion
}
