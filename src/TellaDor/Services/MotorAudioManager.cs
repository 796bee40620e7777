using System.Collections;
using TellaDor.Services.Audio;
using UnityEngine;
using UnityEngine.Audio;

namespace TellaDor.Services
{
	/// <summary>
	/// The motor's sounds: the starter while the key is held, the engine running (its revolutions and
	/// the vehicle's speed as game parameters, the gear's share of the gearbox in the mixer), the
	/// shutdown and the reverse beep.
	/// </summary>
	public class MotorAudioManager : VehicleAudioManager
	{
		/// <summary>
		/// Mixer parameter of the transmission's sound: the gear over the gearbox's highest gear,
		/// negative turning counter-clockwise.
		/// </summary>
		public const string TRANSMISSION_RATIO = "TransmissionRatio";

		private const string PREFAB_NAME = "motoraudio.prefab";

		private readonly float idleRpm;
		private readonly float maxRpm;
		private readonly int maxGear;
		private readonly bool isCounterClockwise;

		private MotorAudio motorAudio;
		private PlayingAudioId engineAudio;
		private PlayingAudioId ignitionAudio;
		private bool backwardsBeep = false;
		private bool ignitionLoop = false;

		/// <summary>
		/// Set while the engine runs: the ignition loop ends as soon as it is.
		/// </summary>
		public bool overlooped = false;

		public MotorAudioManager(AudioMixer mixer, float idleRpm, float maxRpm, int maxGear, bool isCounterClockwise, IBundleService bundleService)
			: base(mixer, bundleService)
		{
			this.idleRpm = idleRpm;
			this.maxRpm = maxRpm;
			this.maxGear = maxGear;
			this.isCounterClockwise = isCounterClockwise;
		}

		public override string GetPrefabName()
		{
			return PREFAB_NAME;
		}

		public void SetAudioController(MotorAudio motorAudio)
		{
			this.motorAudio = motorAudio;
		}

		/// <summary>
		/// The engine starts: its running sound begins.
		/// </summary>
		public void LaunchMotorIngnition()
		{
			if (ObjectUtil.IsNull(motorAudio))
			{
				return;
			}
			motorAudio.Play(AudioConstants.Event.Encendido_On.Name);
			TurnEngine(true);
		}

		public void LaunchMotorShutDown()
		{
			if (ObjectUtil.IsNotNull(motorAudio))
			{
				motorAudio.Play(AudioConstants.Event.Motor_Stop.Name);
			}
		}

		/// <summary>
		/// Starts or stops the engine's running sound, once for each change.
		/// </summary>
		public void TurnEngine(bool on)
		{
			if (ObjectUtil.IsNull(motorAudio))
			{
				return;
			}
			if (on && ObjectUtil.IsNull(engineAudio))
			{
				engineAudio = motorAudio.Play(AudioConstants.Event.Motor_On.Name);
			}
			else if (!on && ObjectUtil.IsNotNull(engineAudio))
			{
				motorAudio.Stop(engineAudio);
				engineAudio = null;
				motorAudio.Play(AudioConstants.Event.Motor_Off.Name);
			}
		}

		/// <summary>
		/// The engine's revolutions (clamped between idle and maximum) as the Rpm game parameter; the
		/// gear over the highest gear in the mixer.
		/// </summary>
		public void ControlTransmissionSoundRatio(float rpm, int gear)
		{
			if (ObjectUtil.IsNotNull(motorAudio))
			{
				motorAudio.SetValue(AudioConstants.Parameters.Rpm.Name, Mathf.Clamp(rpm, idleRpm, maxRpm));
			}
			float ratio = (float)gear / maxGear;
			SetMixer(TRANSMISSION_RATIO, isCounterClockwise ? -ratio : ratio);
		}

		/// <summary>
		/// The vehicle's speed (km/h) as the Velocidad game parameter.
		/// </summary>
		public void ControlCrankshaftSoundRatio(float speed)
		{
			if (ObjectUtil.IsNotNull(motorAudio))
			{
				motorAudio.SetValue(AudioConstants.Parameters.Velocidad.Name, speed);
			}
		}

		/// <summary>
		/// The starter sounds until the ignition loop ends or the engine runs.
		/// </summary>
		public IEnumerator startIgnitionLoop()
		{
			if (ObjectUtil.IsNull(motorAudio))
			{
				yield break;
			}
			ignitionLoop = true;
			ignitionAudio = motorAudio.Play(AudioConstants.Event.Encendido_In.Name);
			while (ignitionLoop && !overlooped)
			{
				yield return null;
			}
			motorAudio.Stop(ignitionAudio);
			ignitionAudio = null;
		}

		public void EndIgnitionLoop()
		{
			ignitionLoop = false;
		}

		public void ActivateBackWardsBeep()
		{
			if (!backwardsBeep && ObjectUtil.IsNotNull(motorAudio))
			{
				backwardsBeep = true;
				motorAudio.Play(AudioConstants.Event.Reverse_On.Name);
			}
		}

		public void DeactivateBackWardsBeep()
		{
			if (backwardsBeep && ObjectUtil.IsNotNull(motorAudio))
			{
				backwardsBeep = false;
				motorAudio.Play(AudioConstants.Event.Reverse_Off.Name);
			}
		}

		public override void Release()
		{
			EndIgnitionLoop();
			DeactivateBackWardsBeep();
			TurnEngine(false);
			motorAudio = null;
		}
	}
}
