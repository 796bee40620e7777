/*
 * Each Update copies the dump controller's rotation onto the dump axis and then re-aims the
 * telescopic cylinder with the shared machinery helpers.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
	class DumperAnimationHandler : MachineryAnimationHandler, IUserVehicleBehaviour
	{
		private DumperDescriptor dumperDescriptor;
		private IDumper dumperController;

		public DumperAnimationHandler(IDumper dumperController, DumperDescriptor dumperDescriptor)
		{
			this.dumperDescriptor = dumperDescriptor;
			this.dumperController = dumperController;
		}

		public void Update()
		{
			RotateDump();
			// Runs after the rotation so the cylinder aims at the link's new position.
			UpdateTelescopicCylinder(dumperDescriptor.telescopicCylinder);
		}

		void RotateDump()
		{
			dumperDescriptor.dumpAxis.localRotation = dumperController.DumpLocalRotation;
		}
	}
}
