using UnityEngine.Networking;

public class CrossingEntitySync : NetAuthorityBehaviour {
	
	private CrossingEntityMovement crossingEntityMovement;
	private bool stop = false;
	
	protected override void NetUpdate() {
		// The stop is sent once; the flag blocks a repeat on each NetUpdate.
		if (!stop && crossingEntityMovement.Stop) {
			CmdStop();
			stop = true;
		}
	}

	[Command(channel = 3)]
	private void CmdStop() {
		RpcStop();
	}
	
	[ClientRpc(channel = 3)]
	private void RpcStop() {
		// Skips the sender and entities that have already stopped.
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
}
