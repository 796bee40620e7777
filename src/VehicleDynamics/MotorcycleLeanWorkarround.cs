using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	/// <summary>
	/// The motorbike's lean: the rider's lean input (written by the lean input module) turns the
	/// wheels, each by at most an angle that falls with speed, and the front wheel's turn is the
	/// vehicle's steer input. As tuned: rotations are frozen below a speed threshold, the bike is
	/// brought back upright, and it turns with a side force towards the turn.
	/// </summary>
	public class MotorcycleLeanWorkarround : VehicleBehaviour, IMotorcycleLean
	{
		[Serializable]
		public class WheelTurn
		{
			/// <summary>Turn in degrees at full lean when standing still.</summary>
			public float maxAngle = 30f;
			/// <summary>How soon the turn falls with speed (CommonTools.BiasedLerp's bias).</summary>
			public float bias = 0.5f;
			/// <summary>The largest turn at the current speed; the turn is this times the lean input.</summary>
			[NonSerialized] public float cachedValue;

			internal void UpdateMax(float speedNorm)
			{
				cachedValue = maxAngle * CommonTools.BiasedLerp(1f - speedNorm, bias);
			}
		}

		public WheelTurn frontWheel = new WheelTurn();
		public WheelTurn rearWheel = new WheelTurn();
		/// <summary>Speed (m/s) at which the wheels no longer turn.</summary>
		public float maxSpeed = 20f;
		public bool doConstraints;
		/// <summary>Normalised speed below which the bike's rotations are frozen.</summary>
		public float threshold = 0.1f;
		public bool doKeepVertical;
		/// <summary>Degrees per second at which the roll goes back to upright.</summary>
		public float keepVerticalFactor = 10f;
		public bool doAngularSpeed;
		public float angularSpeedFactor = 1f;
		public float sideForceFactor = 1f;

		public float LeanInput { get; set; }

		public float SpeedNorm { get; private set; }

		/// <summary>The bike's roll in radians, positive leaning right.</summary>
		public float BankAngle { get; private set; }

		public override void UpdateVehicle()
		{
			SpeedNorm = maxSpeed > 0f ? Mathf.Clamp01(Mathf.Abs(vehicle.speed) / maxSpeed) : 1f;
			frontWheel.UpdateMax(SpeedNorm);
			rearWheel.UpdateMax(SpeedNorm);

			float turn = frontWheel.cachedValue * LeanInput;
			float steer = frontWheel.maxAngle > 0f ? turn / frontWheel.maxAngle : 0f;
			vehicle.data.Set(Channel.Input, Utils.InputSteer, Utils.Float2ODBII(steer, Utils.InputAxisScale));

			Transform bike = vehicle.transform;
			BankAngle = -Mathf.DeltaAngle(0f, bike.eulerAngles.z) * Mathf.Deg2Rad;

			Rigidbody body = vehicle.cachedRigidbody;
			if (doConstraints && body != null)
				body.constraints = SpeedNorm < threshold ? RigidbodyConstraints.FreezeRotation : RigidbodyConstraints.None;

			if (doKeepVertical)
			{
				Vector3 euler = bike.eulerAngles;
				euler.z = Mathf.MoveTowardsAngle(euler.z, 0f, keepVerticalFactor * Time.fixedDeltaTime);
				bike.eulerAngles = euler;
			}

			if (doAngularSpeed)
			{
				// Yaw rate of a wheel turned by the front and rear turns at this speed.
				float yawRate = vehicle.speed * (turn + rearWheel.cachedValue * LeanInput) * Mathf.Deg2Rad * angularSpeedFactor;
				bike.Rotate(0f, yawRate * Mathf.Rad2Deg * Time.fixedDeltaTime, 0f, Space.World);
				if (body != null)
					body.AddForce(bike.right * (body.mass * vehicle.speed * yawRate * sideForceFactor));
			}
		}
	}
}
