using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// The wheels' audio controller, in the vehicle's wheel audio piece: it registers with the
	/// vehicle audio service when injected and posts the wheels' events and game parameters to the
	/// sound engine on its own object.
	/// </summary>
	public class WheelAudio : VehicleAudioController
	{
		[Inject]
		private void Register(IVehicleAudioService vehicleAudioService)
		{
			vehicleAudioService.SetWheelAudio(this);
		}

		public void SetSwitch(string group, string state)
		{
			audioService.SetSwitch(group, state, gameObject);
		}
	}
}
