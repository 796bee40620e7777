/*
 * Spins the two motorcycle wheel meshes each frame to match the physics wheels.
 */
using TellaDor.Vehicles;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class MotorcycleWheelHandler : IUserVehicleBehaviour
	{
		private IWheels wheels;
		private WheelsDescriptor wheelsDescriptor;
		private int frontWheelIndex;
		private int rearWheelIndex;

		public MotorcycleWheelHandler(IWheels wheels, WheelsDescriptor descriptor)
		{
			this.wheels = wheels;
			this.wheelsDescriptor = descriptor;
			this.frontWheelIndex = wheels.GetWheelIndex(0, VehicleBase.WheelPos.Default);
			this.rearWheelIndex = wheels.GetWheelIndex(1, VehicleBase.WheelPos.Default);
		}

		public void Update()
		{
			UpdateWheel(frontWheelIndex, wheelsDescriptor.axles[0].uniqueWheel.wheel);
			// Physics wheel 0 pairs with the first axle and wheel 1 with the second, so both lists
			// need the same order.
			UpdateWheel(rearWheelIndex, wheelsDescriptor.axles[1].uniqueWheel.wheel);
		}

		private void UpdateWheel(int index, Transform wheelTransform)
		{
			VehicleBase.WheelState wheelState = wheels.WheelStates()[index];
			float rotation = wheelState.wheelCol.angularPosition;

			// The angular position is in radians and becomes a pure X rotation, e.g. π/2 gives 90
			// degrees; any Y or Z on the mesh is overwritten.
			wheelTransform.localRotation = Quaternion.Euler(rotation * Mathf.Rad2Deg, 0, 0);
		}
	}
}
