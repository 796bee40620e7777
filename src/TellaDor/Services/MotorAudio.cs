using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// The motor's audio controller, in the vehicle's motor audio piece: it registers with the
	/// vehicle audio service when injected and posts the motor's events and game parameters to the
	/// sound engine on its own object.
	/// </summary>
	public class MotorAudio : VehicleAudioController
	{
		[Inject]
		private void Register(IVehicleAudioService vehicleAudioService)
		{
			vehicleAudioService.SetMotorAudio(this);
		}
	}
}
