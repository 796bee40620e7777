using TellaDor.Services.Audio;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// The motor's audio controller, in the vehicle's motor audio piece: it registers with the
	/// vehicle audio service when injected and posts the motor's events and game parameters to the
	/// sound engine on its own object.
	/// </summary>
	public class MotorAudio : MonoBehaviour
	{
		[Inject]
		private IGlobalAudioService audioService;

		[Inject]
		private void Register(IVehicleAudioService vehicleAudioService)
		{
			vehicleAudioService.SetMotorAudio(this);
		}

		public PlayingAudioId Play(string audioEvent)
		{
			return audioService.PlayEvent(audioEvent, gameObject);
		}

		public void Stop(PlayingAudioId playingAudio)
		{
			if (ObjectUtil.IsNotNull(playingAudio))
			{
				audioService.StopEvent(playingAudio);
			}
		}

		public void SetValue(string parameter, float value)
		{
			audioService.SetValue(parameter, value, gameObject);
		}
	}
}
