/*
 * Sends a one-time stop signal for a crossing entity. When the local CrossingEntityMovement
 * reports Stop, NetUpdate sends CmdStop once. The server passes it on to every client through
 * RpcStop, and clients without authority stop their animation if they have not stopped already.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CrossingEntitySync : NetAuthorityBehaviour {
	
	[SerializeField] private CrossingEntityMovement crossingEntityMovement;
	/// <summary>
	/// This flag makes the command one-shot: after the first send, later updates skip it even while
	/// Stop stays true.
	/// </summary>
	private bool stop = false;
	
	protected override void NetUpdate() {
		if (!stop && crossingEntityMovement.Stop) {
			CallCmdStop();
			stop = true;
		}
	}

	[Command(channel = 3)]
	private void CmdStop() {
		CallRpcStop();
	}
	
	[ClientRpc(channel = 3)]
	private void RpcStop() {
		// The copy with authority stopped locally, and a copy that is already stopped must not
		// call StopAnimation a second time.
		if (hasAuthority || crossingEntityMovement.Stop) {
			return;
		}
		crossingEntityMovement.StopAnimation();
	}
	
	protected override bool ShouldAddBehaviour() {
		CrossingEntityMovement crossingEntityMovement = GetComponent<CrossingEntityMovement>();
		return ObjectUtil.IsNotNull(crossingEntityMovement);
	}

	protected override void AddBehaviourToGameObject() {
		crossingEntityMovement = GetComponent<CrossingEntityMovement>();
	}
	
	protected override void DefaultConfiguration() {
		sendRate = 3;
	}

	#region Remote calls

	private static int kCmdCmdStop;
	private static int kRpcRpcStop;

	public void CallCmdStop() {
		// A host runs the command itself.
		if (isServer) {
			CmdStop();
			return;
		}
		// Same layout as a command with arguments, but nothing follows the netId because CmdStop
		// takes no parameters.
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write(MsgType.Command);
		writer.WritePackedUInt32((uint)kCmdCmdStop);
		writer.Write(netId);
		SendCommandInternal(writer, 3, "CmdStop");
	}

	public void CallRpcStop() {
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write(MsgType.Rpc);
		writer.WritePackedUInt32((uint)kRpcRpcStop);
		writer.Write(netId);
		SendRPCInternal(writer, 3, "RpcStop");
	}

	static CrossingEntitySync() {
		// The same numbers on every machine: commands and RPCs are dispatched by them.
		kCmdCmdStop = -938211570;
		RegisterCommandDelegate(typeof(CrossingEntitySync), kCmdCmdStop, (obj, reader) => ((CrossingEntitySync)obj).CmdStop());

		kRpcRpcStop = 1147934562;
		RegisterRpcDelegate(typeof(CrossingEntitySync), kRpcRpcStop, (obj, reader) => ((CrossingEntitySync)obj).RpcStop());
	}

	#endregion
}
