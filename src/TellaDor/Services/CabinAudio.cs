using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// The cabin's audio controller, in the vehicle's cabin audio piece: it registers with the
	/// vehicle audio service when injected and posts the cabin's events and game parameters to the
	/// sound engine on its own object.
	/// </summary>
	public class CabinAudio : VehicleAudioController
	{
		[Inject]
		private void Register(IVehicleAudioService vehicleAudioService)
		{
			vehicleAudioService.SetCabinAudio(this);
		}
	}
}
