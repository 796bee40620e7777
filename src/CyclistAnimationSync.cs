/*
 * Mirrors one animator parameter, TurningCoef, for cyclist and Vespa traffic vehicles. Each
 * NetUpdate reads the float from the descriptor's animator and sends it through a command. The
 * server passes it on to every client, and copies without authority write it into their own
 * animator.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class CyclistAnimationSync : NetAuthorityBehaviour {

	public SMKTrafficVehicleGraphicsDescriptor descriptor;
	private int turningCoefId;
	
	protected override void NetStart() {
		// The parameter hash is computed once here; NetUpdate and SetLocalAnimator both need it,
		// so NetStart must run before them.
		turningCoefId = Animator.StringToHash("TurningCoef");
	}
	
	protected override void NetUpdate() {
		CmdBroadcastSetAnimator(descriptor.VehicleAnimator.GetFloat(turningCoefId));
	}
	
	[Command(channel = 5)]
	private void CmdBroadcastSetAnimator(float coef) {
		RpcSetAnimator(coef);
	}

	[ClientRpc(channel = 5)]
	private void RpcSetAnimator(float coef) {
		if (hasAuthority) {
			return;
		}
		SetLocalAnimator(coef);
	}

	private void SetLocalAnimator(float coef) {
		// Animator warnings are switched off before each write on receiving copies.
		descriptor.VehicleAnimator.logWarnings = false;
		descriptor.VehicleAnimator.SetFloat(turningCoefId, coef);
	}
	
	protected override bool ShouldAddBehaviour() {
		return IsCorrectName() && HasAnimator();
	}

	private bool HasAnimator() {
		return ObjectUtil.IsNotNull(GetComponent<SMKTrafficVehicleGraphicsDescriptor>()) &&
		       ObjectUtil.IsNotNull(GetComponent<SMKTrafficVehicleGraphicsDescriptor>().VehicleAnimator);
	}
	
	private bool IsCorrectName() {
		// For example, "Cyclist_01" and "Vespa" pass, but "CyclistCrossing" fails because it
		// contains "Crossing".
		return (gameObject.name.Contains("Cyclist") || gameObject.name.Contains("Vespa")) && 
		        !gameObject
		        .name.Contains("Crossing");
	}

	protected override void AddBehaviourToGameObject() {
		descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
	}

	protected override void DefaultConfiguration() {
		sendRate = 6;
	}
}
