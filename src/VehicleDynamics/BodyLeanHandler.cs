/*
 * Rolls a rider body around its local Z axis in proportion to the lean input, keeping its X and Y
 * angles.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class BodyLeanHandler : TellaDor.Vehicles.IUserVehicleBehaviour
	{
		private IMotorcycleLean leanController;
		private Transform body;
		private float maxLean;
		private IFallOff fallOff;

		public BodyLeanHandler(IMotorcycleLean lean, BodyLeanDescriptor descriptor, IFallOff fallOff)
		{
			this.leanController = lean;
			this.body = descriptor.body;
			this.maxLean = descriptor.bodyMaxLean;
			this.fallOff = fallOff;
		}

		public void Update()
		{
			Vector3 euler = body.localRotation.eulerAngles;
			float lean = leanController.LeanInput;
			// A fall-off resets the roll to zero; otherwise lean 0.5 with a max of 30 gives -15
			// degrees, opposite the input's sign.
			euler.z = fallOff.IsFallOff ? 0 : -lean * maxLean;

			body.localRotation = Quaternion.Euler(euler);
		}
	}

}
