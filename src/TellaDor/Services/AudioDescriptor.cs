using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// Placed in the vehicle's sounds piece, asks the vehicle audio service for one of its audio
	/// pieces (motor, cabin or wheels, by the descriptor's kind). Once the service has loaded that
	/// piece from the bundles, ReleaseAudio puts a copy of it in the vehicle, under the descriptor,
	/// where its audio controller registers with the service.
	/// </summary>
	public abstract class AudioDescriptor : MonoBehaviour
	{
		[Inject]
		private DiContainer container;

		[Inject]
		private void Register(IVehicleAudioService vehicleAudioService)
		{
			vehicleAudioService.AddAudioDescriptor(this);
		}

		public void ReleaseAudio(GameObject prefab)
		{
			container.InstantiatePrefab(prefab, transform);
		}
	}
}
