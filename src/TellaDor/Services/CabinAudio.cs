using TellaDor.Services.Audio;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// The cabin's audio controller, in the vehicle's cabin audio piece: it registers with the
	/// vehicle audio service when injected and posts the cabin's events and game parameters to the
	/// sound engine on its own object.
	/// </summary>
	public class CabinAudio : MonoBehaviour
	{
		[Inject]
		private IGlobalAudioService audioService;

		[Inject]
		private void Register(IVehicleAudioService vehicleAudioService)
		{
			vehicleAudioService.SetCabinAudio(this);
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
