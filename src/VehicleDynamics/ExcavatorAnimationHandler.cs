/*
 * Mirrors an excavator controller's joint rotations onto the model each frame, then re-aims the
 * hydraulic cylinders and solves the bellcrank linkage with the shared machinery helpers.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
	public class ExcavatorAnimationHandler : MachineryAnimationHandler, IUserVehicleBehaviour
	{
		private IExcavator excavatorController;
		private ExcavatorDescriptor descriptor;
		private TriangleSolver triangleSolver;

		public ExcavatorAnimationHandler(IExcavator excavatorController, ExcavatorDescriptor excavatorDesciptor)
		{
			this.excavatorController = excavatorController;
			descriptor = excavatorDesciptor;

			triangleSolver = new TriangleSolver(1);
		}

		public void Update()
		{
			// Axes rotate first because the cylinders and bellcrank read positions these rotations
			// move; in the other order they would trail by a frame.
			RotateMainAxes();

			UpdateCylinder(descriptor.boomCylinder);
			UpdateCylinder(descriptor.stickCylinder);
			UpdateCylinder(descriptor.bucketCylinder);
			// The bellcrank reads bucketAxis.up after the bucket has turned, and the -1 factor
			// flips the up used for the bellcrank's own axis.
			UpdateBellcrank(descriptor.bellcrank, triangleSolver, descriptor.bucketAxis.up, -1f);
		}

		void RotateMainAxes()
		{
			descriptor.swingAxis.localRotation = excavatorController.SwingLocalRotation;
			descriptor.boomAxis.localRotation = excavatorController.BoomLocalRotation;
			descriptor.stickAxis.localRotation = excavatorController.StickLocalRotation;
			descriptor.bucketAxis.localRotation = excavatorController.BucketLocalRotation;
		}
	}
}
