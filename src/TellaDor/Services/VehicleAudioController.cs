using TellaDor.Services.Audio;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// Base of the audio controllers of the vehicle's audio pieces (cabin, motor, wheels): each
	/// registers with the vehicle audio service when injected, and posts its piece's events and
	/// game parameters to the sound engine on its own object.
	/// </summary>
	public abstract class VehicleAudioController : MonoBehaviour
	{
		[Inject]
		protected IGlobalAudioService audioService;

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
