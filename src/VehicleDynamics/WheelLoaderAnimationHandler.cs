/*
 * Poses a wheel loader's model each Update: copies the controller's steering, boom and bucket
 * rotations onto the descriptor's axes, then runs the inherited cylinder and bellcrank updates on
 * those links. The controller and descriptor are fixed at construction, and every frame reads them
 * again rather than caching poses.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
	public class WheelLoaderAnimationHandler : MachineryAnimationHandler, IUserVehicleBehaviour
	{
		private IWheelLoader wheelLoaderController;
		private WheelLoaderDescriptor descriptor;
		private TriangleSolver triangleSolver;

		public WheelLoaderAnimationHandler(IWheelLoader wheelLoaderController, WheelLoaderDescriptor wheelLoaderDescriptor)
		{
			this.wheelLoaderController = wheelLoaderController;
			descriptor = wheelLoaderDescriptor;

			// Built once and reused by every Update for the bellcrank solve.
			triangleSolver = new TriangleSolver(1);
		}

		public void Update()
		{
			// The front frame, boom and bucket are turned first: the cylinders and the bellcrank
			// read positions from the newly rotated links.
			RotateMainAxes();

			UpdateCylinder(descriptor.boomCylinder);
			UpdateCylinder(descriptor.bucketCylinder);
			UpdateBellcrank(descriptor.bellcrank, triangleSolver, descriptor.bucketAxis.up, -1f);
		}

		void RotateMainAxes()
		{
			// These are local rotations, so each axis turns relative to its parent link in the
			// model hierarchy.
			descriptor.steeringAxis.localRotation = wheelLoaderController.SteeringLocalRotation;
			descriptor.boomAxis.localRotation = wheelLoaderController.BoomLocalRotation;
			descriptor.bucketAxis.localRotation = wheelLoaderController.BucketLocalRotation;
		}
	}
}
