/*
 * Sends vehicle sensor readings to motion-platform and force-feedback hardware each frame. After
 * injection the base class waits for the vehicle service's ready callback, caches the main
 * vehicle's sensor controller, sets isReady and calls the subclass's Init; from then on Update
 * calls UpdateHardwareFeedback while IsReady holds. The orchestrator's finalize step clears
 * isReady and calls Finish. One subclass adds engine stall, breakdown locks and a respawn pause;
 * the motorcycle one uses a simpler mapping with a braking special case.
 */
using TellaDor.Services;
using TellaDor.Log;
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleDynamics
{
	public abstract class BaseForcefeedbackHardwareConnection : MonoBehaviour, IFinalizeInScene
	{
		protected IVehicleService vehicleService;
		protected IOutputService hardwareConnection;
		protected IOrchestrator orchestrator;
		protected VehicleDynamics.Sensor.ISensorController mainVehicleSensorController;
		protected bool isReady;

        [Zenject.Inject]
		void Inject(IVehicleService vehicleService, IOutputService hardwareConnection, IOrchestrator orchestrator)
		{
			this.vehicleService = vehicleService;
			this.hardwareConnection = hardwareConnection;
			this.orchestrator = orchestrator;
			vehicleService.SubscribeVehicleReady(OnVehicleReady);
			SubscribeToFlow(orchestrator);
		}

		public void SubscribeToFlow(IOrchestrator orchestrator)
		{
			orchestrator.SubscribeFinalizeInScene(this);
		}

		/// <summary>
		/// The sensor controller is cached before Init so subclasses can read it from their first
		/// Update onward.
		/// </summary>
		protected void OnVehicleReady()
		{
			mainVehicleSensorController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.Sensor.ISensorController>();
			isReady = true;
			Init();
		}

		private void Update()
		{
			if (!IsReady()) return;

			UpdateHardwareFeedback();
		}

		protected virtual bool IsReady()
		{
			return isReady;
		}

		public abstract void UpdateHardwareFeedback();

		public abstract void Init();

		public abstract void Finish();

		public void FinalizeInScene()
		{
			// Cleared before Finish so Update stops sending values once the hardware is being
			// reset.
			isReady = false;
			Finish();
		}
	}

	public class ForcefeedbackHardwareConnection : BaseForcefeedbackHardwareConnection
	{
		VehicleDynamics.Breakdown.IBreakdownController mainVehicleBreakdownController;
		IEngine mainVehicleEngine;
		/// <summary>
		/// Stall state from the previous frame, so the stall rumble fires only on the change from
		/// running to stalled.
		/// </summary>
		bool isStalled;

		// old name (changed 4/12/2020): groundRumbleMinBoundary
		[Range(0f, 1f), FormerlySerializedAs("groundRumbleMinBoundary")]
		public float groundVibrationMinBoundary = 0.3f;

		public override void Init()
		{
			mainVehicleBreakdownController = vehicleService.MainVehicle.BreakdownController;
			mainVehicleEngine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
			vehicleService.OnCompletedSpawn += OnCompletedVehicleRespawn;
			mainVehicleBreakdownController.OnToggled += OnBreakdownToggled;
			StartFeelingOutput();
		}

		void StartFeelingOutput()
		{
			hardwareConnection.StartFeelingOutput();
			hardwareConnection.SetDefaultFeeling();
			hardwareConnection.PlatformToInitialPosition();
		}

		public override void UpdateHardwareFeedback()
		{
            UpdateSelfAlignmentWheel();
            UpdatePlatformInertia();
 			UpdatePlatformVibration();
			UpdateRotation();
			UpdatePedalsVibration();
		}

		void UpdateSelfAlignmentWheel()
		{
			// Only the magnitude is sent, so -0.4 and 0.4 give the same wheel torque.
			float selfAlignmentTorque = mainVehicleSensorController.SelfAlignmentTorqueNormalized;
			float selfAlignmentTorqueAbsolute = Mathf.Abs(selfAlignmentTorque);
			hardwareConnection.UpdateSelfAligningTorque(selfAlignmentTorqueAbsolute);
		}

		void UpdatePlatformInertia()
		{
			Vector3 platformAcceleration = mainVehicleSensorController.AccelerationNormalized;
            hardwareConnection.SetPlatformAcceleration(platformAcceleration);
        }

		void UpdatePlatformVibration()
		{
			// A stall shakes the platform once (the stall effect) in place of the engine's rumble,
			// which stays off until the engine works again.
			bool stalled = mainVehicleEngine.IsStalled();
			if (stalled && !isStalled)
			{
				hardwareConnection.RumbleOnStallSituation();
			}
			isStalled = stalled;
			if (stalled)
			{
				return;
			}

			float groundVibration = mainVehicleSensorController.GroundVibrationNormalized;
			float engineVibration = mainVehicleSensorController.EngineVibrationNormalized;

			// Above the boundary terrain rumble wins: ground 0.5 against the default 0.3 sends 0.5
			// as rough terrain, while ground 0.2 sends the engine vibration as smooth terrain.
			if (groundVibration > groundVibrationMinBoundary)
			{
				hardwareConnection.RumbleOnRoughTerrain(groundVibration);
			}
			else
			{
				hardwareConnection.RumbleOnSmoothTerrain(engineVibration);
			}
		}

		void UpdateRotation()
		{
			Vector3 platformRotation = mainVehicleSensorController.RotationNormalized;
			hardwareConnection.SetPlatformRotation(platformRotation);
		}

		void UpdatePedalsVibration()
		{
			float brakeVibration = mainVehicleSensorController.AbsVibrationNormalized;
			hardwareConnection.RumbleBrakePedal(brakeVibration);
		}


		void OnBreakdownToggled(Breakdown.Breakdown breakdown)
		{
			if (breakdown.Id == Breakdown.Id.ClutchBroken)
			{
				// The lock follows IsBrokenDown, so the same toggle event unlocks on repair.
				hardwareConnection.LockGearbox(breakdown.IsBrokenDown);
			}
			else if (breakdown.Id == Breakdown.Id.SteeringBroken)
			{
				hardwareConnection.LockSteering(breakdown.IsBrokenDown);
			}
		}

		void OnCompletedVehicleRespawn()
		{
			// A respawn pauses feedback and zeroes the platform until IsReady below re-arms it.
			isReady = false;
			ResetForceFeedback();
		}

		protected override bool IsReady()
		{
			// Re-arming needs the breakdown controller that Init sets and Finish nulls, both
			// services ready and the suspension stable.
			if (!isReady && mainVehicleBreakdownController != null)
				isReady = vehicleService.IsServiceReady && hardwareConnection.IsServiceReady && mainVehicleSensorController.IsSuspensionStable;
			return isReady;
		}

		void ResetForceFeedback()
		{
			hardwareConnection.SetPlatformRotation(Vector3.zero);
			hardwareConnection.StopRumbling();
		}

		public override void Finish()
		{
			vehicleService.OnCompletedSpawn -= OnCompletedVehicleRespawn;
			mainVehicleBreakdownController.OnToggled -= OnBreakdownToggled;
			ResetForceFeedback();
			isReady = false;
			mainVehicleBreakdownController = null;
		}
	}

	internal class MotorcycleForcefeedbackHardwareConnection : BaseForcefeedbackHardwareConnection
	{
		IFallOff fallOffController;
		IVehicleInput vehicleInput;

		public override void Init()
		{
			fallOffController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFallOff>();
			vehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
			StartFeelingOutput();
		}

		void StartFeelingOutput()
		{
			hardwareConnection.StartFeelingOutput();
			hardwareConnection.PlatformToInitialPosition();
		}

		public override void UpdateHardwareFeedback()
		{
			Vector3 platformRotation = mainVehicleSensorController.RotationNormalized;
			Vector3 platformAcceleration = mainVehicleSensorController.AccelerationNormalized;

			// Treated as a backflip when the rear brake exceeds the front and the front is almost
			// released, e.g. rear 0.6 with front 0.0.
			bool isBackflip = vehicleInput.RearBrake() > vehicleInput.FrontBrake() && vehicleInput.FrontBrake() < 0.05f;
			if (isBackflip)
			{
				// Acceleration is halved and reversed, so (0.4, 0, 0.8) becomes (-0.2, 0, -0.4).
				platformAcceleration = -(platformAcceleration / 2f);
			}

			// The aligning torque sent is the normalized speed.
			float aligningTorque = mainVehicleSensorController.SpeedNormalized;

			// Engine rumble is silenced while the rider has fallen off.
			float engineVibration = fallOffController.IsFallOff ? 0f : mainVehicleSensorController.EngineVibrationNormalized;

			hardwareConnection.UpdateSelfAligningTorque(aligningTorque);
			hardwareConnection.SetPlatformAcceleration(platformAcceleration);
			hardwareConnection.SetPlatformRotation(platformRotation);
			hardwareConnection.RumbleOnSmoothTerrain(engineVibration);
		}

		public override void Finish()
		{
			// No event subscriptions exist in this subclass, so finishing only resets platform and
			// rumble.
			isReady = false;
			hardwareConnection.SetPlatformRotation(Vector3.zero);
			hardwareConnection.StopRumbling();
		}
	}
}
