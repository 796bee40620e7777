using System.Collections.Generic;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
	/// <summary>
	/// Turns the model's blade parts from the plough: the lift parts about their x axis and each
	/// blade's parts about their y axis, from RotationA to RotationB as the lift or the blade's turn
	/// goes over its range (the other way for an inverted part).
	/// </summary>
	public class SnowPlowAnimationHandler : IUserVehicleBehaviour
	{
		private ISnowPlow snowPlow;
		private SnowPlowDescriptor.SnowplowContainer container;

		public SnowPlowAnimationHandler(ISnowPlow snowPlow, SnowPlowDescriptor descriptor)
		{
			this.snowPlow = snowPlow;
			this.container = descriptor.snowplowContainer;
		}

		public void Update()
		{
			Turn(container.LiftBladeContainer, snowPlow.LiftPercentage, Vector3.right);
			Turn(container.RotateLeftBladeContainer, snowPlow.LeftBlade.TurnPercentage, Vector3.up);
			Turn(container.RotateRightBladeContainer, snowPlow.RightBlade.TurnPercentage, Vector3.up);
		}

		private static void Turn(List<SnowPlowDescriptor.AnimComponent> parts, float share, Vector3 axis)
		{
			foreach (SnowPlowDescriptor.AnimComponent part in parts)
			{
				float angle = Mathf.Lerp(part.RotationA, part.RotationB, part.Invert ? 1f - share : share);
				part.Component.transform.localRotation = Quaternion.AngleAxis(angle, axis);
			}
		}
	}
}
