/*
 * Keeps a forklift's visual fork and mast in step with the physical fork. The constructor records
 * the fork's offset in the physical fork's local space, its start height and the mast state;
 * Update tilts the rail piston, places the fork with that offset and scrubs the mast animation by
 * the lift value.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
	public class ForkliftAnimationHandler : IUserVehicleBehaviour
	{
		private IFork fork;
		private ForkliftDescriptor descriptor;
		private Animator animator;
		private Vector3 _forkOffset;

		private int runningMastStateHash;

		private float _initialForkHeight;

		public ForkliftAnimationHandler(IFork fork, ForkliftDescriptor descriptor)
		{
			this.fork = fork;
			this.descriptor = descriptor;

			animator = descriptor.MastAnimatorController;
			runningMastStateHash = animator.GetCurrentAnimatorStateInfo(1).shortNameHash;

			_initialForkHeight = descriptor.Fork.position.y;

			_forkOffset = fork.GetFork().InverseTransformPoint(descriptor.Fork.position);
		}

		/// <summary>
		/// Height above the start in centimetres plus a 3 cm base, e.g. a fork raised 0.5 m reads
		/// 53.
		/// </summary>
		public float ForkHeightInCms => ((descriptor.Fork.position.y - _initialForkHeight) * 100f) + defaultMeasurementSeaLevel;

		private const float defaultMeasurementSeaLevel = 3f;

		public void Update()
		{
			// Slerp clamps its factor to 1, so above a millisecond per frame the piston snaps
			// straight to the tilt angle.
			descriptor.RailPiston.localRotation = Quaternion.Slerp(descriptor.RailPiston.localRotation, Quaternion.AngleAxis(fork.Tilt, Vector3.right), 1000 * Time.deltaTime);

			Vector3 forkMovedOnVehicle = fork.GetFork().TransformDirection(_forkOffset);

			descriptor.Fork.position = fork.GetFork().position + forkMovedOnVehicle;
			descriptor.Fork.rotation = fork.GetFork().rotation;

			animator.Play(runningMastStateHash, 0, fork.Lift);
		}
	}
}
