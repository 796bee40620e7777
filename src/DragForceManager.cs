/*
 * Computes, on each physics step, the fluid state that drag components read: the flow direction,
 * the velocity after an optional gust multiplier, and the density-dependent force per unit area
 * that they scale by their own area and coefficients. It also turns its own transform to face the
 * flow.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class DragForceManager : MonoBehaviour {
	#region public: properties
	public Vector3 FinalVelocity          { get; private set; }
	public float   GustModifier           { get; private set; }
	public Vector3 Direction              { get; private set; }
	public float   FinalSpeed             { get; private set; }
	public Vector3 ForceFluidDependent    { get; private set; }
	public bool    HasVelocity            { get; private set; }
	#endregion public: properties

	#region public: fields
	public Vector3 mainVelocity;
	[FormerlySerializedAs("airDensity")]
	public float   density;
	
	[Header("Gust")]
	public			bool          hasGusts;
	[SerializeField]
	public			ComplexNoise  noise;
	#endregion public: fields

	public void FixedUpdate() {
		// A zero mainVelocity means no flow, and drag components then skip their work.
		HasVelocity = mainVelocity != Vector3.zero;
		
		if(!HasVelocity) {
			ForceFluidDependent  = Vector3.zero;
			Direction            = Vector3.zero;
			transform.rotation   = Quaternion.identity;
			FinalSpeed           = 0;
			return;
		}
		
		Direction           = mainVelocity.normalized;
		transform.rotation  = Quaternion.LookRotation(Direction);
		CalculateGust();
		FinalVelocity       = mainVelocity * GustModifier;
		FinalSpeed          = FinalVelocity.magnitude;
		// This is the dynamic pressure along the velocity, 0.5·density·v·|v|. Example: density
		// 1.2, mainVelocity (10,0,0) and GustModifier 1 give speed 10 and (60,0,0).
		ForceFluidDependent = 0.5f*density*(FinalVelocity*FinalSpeed);
	}

	private void CalculateGust() {
		if(!hasGusts) {
			GustModifier = 1;
			return;
		}
		// The noise is sampled at Time.time, and its finalValue scales the whole velocity, so the
		// force grows with its square.
		noise.Update(Time.time);
		GustModifier = noise.finalValue;
	}
}
