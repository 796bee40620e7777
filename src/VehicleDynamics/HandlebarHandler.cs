/*
 * Turns a handlebar around its local Y axis by steer input times the maximum angle, e.g. -0.5 with
 * 30 gives -15 degrees, keeping X and Z.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
	public class HandlebarHandler : IUserVehicleBehaviour
	{
		private IVehicleInput input;
		private Transform handlerbarTransform;
		private float maxAngle;

		public HandlebarHandler(IVehicleInput input, HandlebarDescriptor descriptor)
		{
			this.input = input;
			this.handlerbarTransform = descriptor.handlebar;
			this.maxAngle = descriptor.maxAngle;
		}

		public void Update()
		{
			float steer = input.Steer() * maxAngle;
			Vector3 euler = handlerbarTransform.localRotation.eulerAngles;

			handlerbarTransform.localRotation = Quaternion.Euler(euler.x, steer, euler.z);
		}
	}
}
