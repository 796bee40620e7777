using TellaDor.Services.Audio;
using UnityEngine;
using UnityEngine.Audio;

namespace TellaDor.Services
{
	/// <summary>
	/// The cabin's sounds: horn, indicators, the key-on alarm, the parking sensor's beep, the speed
	/// limiter's alarm, the bus bell, the wipers and the weather on the roof; the speed-driven volume
	/// in the mixer. A sound that loops starts once and is stopped by its own handle.
	/// </summary>
	public class CabinAudioManager : VehicleAudioManager
	{
		/// <summary>
		/// Mixer parameter of the parking beep's rate: the relative distance to the obstacle
		/// (0 touching, 1 at the sensor's range).
		/// </summary>
		public const string PARKING_DISTANCE = "ParkingDistance";

		public const string BUS_BELL_EVENT = "Bus_Bell";
		public const string SPEED_ALARM_EVENT = "Speed_Alarm";
		public const string WIPERS_ON_EVENT = "Wipers_On";
		public const string WIPERS_OFF_EVENT = "Wipers_Off";

		private const string PREFAB_NAME = "cabinaudio.prefab";

		private CabinAudio cabinAudio;
		private PlayingAudioId hornAudio;
		private PlayingAudioId signalAudio;
		private PlayingAudioId alarmAudio;
		private PlayingAudioId parkingAudio;
		private PlayingAudioId wipersAudio;

		public CabinAudioManager(AudioMixer mixer, IBundleService bundleService) : base(mixer, bundleService)
		{
		}

		public override string GetPrefabName()
		{
			return PREFAB_NAME;
		}

		public void SetAudioController(CabinAudio cabinAudio)
		{
			this.cabinAudio = cabinAudio;
		}

		public void PlayHorn()
		{
			hornAudio = Start(hornAudio, AudioConstants.Event.Horn_On.Name);
		}

		public void StopHorn()
		{
			hornAudio = Stop(hornAudio, AudioConstants.Event.Horn_Off.Name);
		}

		/// <summary>
		/// Indicators, warning lights: one sound while any is on.
		/// </summary>
		public void ActiveSignal(bool active)
		{
			signalAudio = active ? Start(signalAudio, AudioConstants.Event.Indicadores_On.Name) : Stop(signalAudio, AudioConstants.Event.Indicadores_Off.Name);
		}

		public void PlayCabinAlarm()
		{
			alarmAudio = Start(alarmAudio, AudioConstants.Event.Piloto_Error.Name);
		}

		public void StopCabinAlarm()
		{
			alarmAudio = Stop(alarmAudio, null);
		}

		public void PlayParkingBeep(float relativeDistance)
		{
			SetMixer(PARKING_DISTANCE, relativeDistance);
			parkingAudio = Start(parkingAudio, AudioConstants.Event.Blind_Sensor_On.Name);
		}

		public void StopParkingBeep()
		{
			parkingAudio = Stop(parkingAudio, AudioConstants.Event.Blind_Sensor_Off.Name);
		}

		public void PlaySpeedAlarmSound()
		{
			Post(SPEED_ALARM_EVENT);
		}

		public void PlayBusBell()
		{
			Post(BUS_BELL_EVENT);
		}

		/// <summary>
		/// The animator is the main wiper's; its speed is the wipers' pace.
		/// </summary>
		public void PlayWipers(Animator animator)
		{
			wipersAudio = Start(wipersAudio, WIPERS_ON_EVENT);
		}

		public void StopWipers()
		{
			wipersAudio = Stop(wipersAudio, WIPERS_OFF_EVENT);
		}

		/// <summary>
		/// Rain and hail on the roof share the weather sound, stopped for both.
		/// </summary>
		public void StopRainSound()
		{
			Post(AudioConstants.Event.Weather_Off.Name);
		}

		public void StopHailSound()
		{
			Post(AudioConstants.Event.Weather_Off.Name);
		}

		/// <summary>
		/// The vehicle's speed (km/h) drives the cabin's speed volume.
		/// </summary>
		public void ControlAudioMixerVolume(float speed)
		{
			SetMixer(SPEED_VOLUME, speed);
		}

		public override void Release()
		{
			StopHorn();
			ActiveSignal(false);
			StopCabinAlarm();
			StopParkingBeep();
			StopWipers();
			cabinAudio = null;
		}

		private PlayingAudioId Start(PlayingAudioId playing, string audioEvent)
		{
			if (ObjectUtil.IsNotNull(playing) || ObjectUtil.IsNull(cabinAudio))
			{
				return playing;
			}
			return cabinAudio.Play(audioEvent);
		}

		/// <summary>
		/// Stops a playing sound and posts its closing event, if any.
		/// </summary>
		private PlayingAudioId Stop(PlayingAudioId playing, string closingEvent)
		{
			if (ObjectUtil.IsNull(playing) || ObjectUtil.IsNull(cabinAudio))
			{
				return null;
			}
			cabinAudio.Stop(playing);
			if (closingEvent != null)
			{
				cabinAudio.Play(closingEvent);
			}
			return null;
		}

		private void Post(string audioEvent)
		{
			if (ObjectUtil.IsNotNull(cabinAudio))
			{
				cabinAudio.Play(audioEvent);
			}
		}
	}
}
