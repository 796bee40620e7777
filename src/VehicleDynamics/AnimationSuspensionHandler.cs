/*
 * Drives a motorcycle's suspension animation from wheel physics and swaps it for a fixed sagged
 * pose while a suspension failure is active. The constructor records the animator states on layers
 * 1 and 2 and subscribes to breakdown events; Update replays those states each frame using
 * suspension compression as normalized time. A SuspensionFailure breakdown disables the animator
 * and its repair re-enables it, which picks Update's branch. Dispose removes both handlers.
 */
using TellaDor.Vehicles;
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics.Breakdown;

namespace VehicleDynamics
{
	public class AnimationSuspensionHandler : IUserVehicleBehaviour
	{
		private IWheels wheels;
		private Animator animator;
		private int runningFrontStateHash;
		private int runningRearStateHash;
		private int frontWheelIndex;
		private int rearWheelIndex;

		private AnimationSuspensionDescriptor _animationSuspensionDescriptor;
		private MotorbikeWheelDescriptor _wheelDescriptor;
		private IBreakdownController _breakdownController;

		private Transform _absorber;

		public AnimationSuspensionHandler(IWheels wheels, MotorbikeWheelDescriptor wheelDescriptor, AnimationSuspensionDescriptor descriptor, IBreakdownController breakdownController)
		{
			_breakdownController = breakdownController;
			_breakdownController.OnBrokendown += HandleOnVehicleBreakdown;
			_breakdownController.OnRepaired += HandleOnRepaired;

			this.wheels = wheels;
			this.animator = descriptor.animator;
			this._animationSuspensionDescriptor = descriptor;
			this._wheelDescriptor = wheelDescriptor;
			// The animator must already be in its running states here, because these hashes are
			// replayed for the handler's whole life.
			this.runningFrontStateHash = animator.GetCurrentAnimatorStateInfo(1).shortNameHash;
			this.runningRearStateHash = animator.GetCurrentAnimatorStateInfo(2).shortNameHash;
			this.frontWheelIndex = wheels.GetWheelIndex(0, VehicleBase.WheelPos.Default);
			this.rearWheelIndex = wheels.GetWheelIndex(1, VehicleBase.WheelPos.Default);

			Transform rearWheelTransform = _wheelDescriptor.axles[0].uniqueWheel.wheel;
			// The absorber is the grandparent of the first axle's wheel transform and is moved
			// only while the animator is disabled.
			_absorber = rearWheelTransform.parent.parent;
		}

		private void HandleOnRepaired(Breakdown.Breakdown breakdown)
		{
			if (breakdown is SuspensionFailure)
			{
				animator.enabled = true;
			}
		}

		private void HandleOnVehicleBreakdown(Breakdown.Breakdown breakdown)
		{
			if (breakdown is SuspensionFailure)
			{
				animator.enabled = false;
			}
		}

		public void Update()
		{
			VehicleBase.WheelState frontWheelState = wheels.WheelStates()[frontWheelIndex];
			VehicleBase.WheelState rearWheelState = wheels.WheelStates()[rearWheelIndex];
			if (animator.enabled)
			{
				// Play with a normalized time holds a pose rather than running the clip, e.g.
				// compression 0.25 holds the front state a quarter of the way in;
				// OverrideBehaviour swaps in the descriptor's fixed values.
				animator.Play(runningFrontStateHash, 1, _animationSuspensionDescriptor.OverrideBehaviour ? _animationSuspensionDescriptor.OverrideFrontSuspension : frontWheelState.suspensionCompression);
				animator.Play(runningRearStateHash, 2, _animationSuspensionDescriptor.OverrideBehaviour ? _animationSuspensionDescriptor.OverrideRearSuspension : rearWheelState.suspensionCompression);
			}
			else
			{
				// With the animator off nothing else poses the absorber, so it is set to the
				// negated failure offset every frame.
				_absorber.localPosition = -_animationSuspensionDescriptor.SuspensionFailureOffset;
			}
		}

		public void Dispose()
		{
			_breakdownController.OnBrokendown -= HandleOnVehicleBreakdown;
			_breakdownController.OnRepaired -= HandleOnRepaired;
		}
	}
}
