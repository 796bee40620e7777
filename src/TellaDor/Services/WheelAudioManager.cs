using System.Collections.Generic;
using TellaDor.Services.Audio;
using UnityEngine;
using UnityEngine.Audio;
using VehiclePhysics;

namespace TellaDor.Services
{
	/// <summary>
	/// The wheels' rolling sound: it plays while a wheel touches the ground, its surface switch from
	/// the ground under the first grounded wheel (the scene's ground materials in their order:
	/// asphalt, grass, earth); the speed over the vehicle's top speed sets its volume in the mixer.
	/// </summary>
	public class WheelAudioManager : VehicleAudioManager
	{
		public const string ROLLING_GROUP = "Rodadura";

		private const string PREFAB_NAME = "wheelaudio.prefab";

		/// <summary>
		/// The rolling switches in the order of the scene's ground materials.
		/// </summary>
		private static readonly string[] RollingStates = { "Rodadura_Asfalto", "Rodadura_Hierba", "Rodadura_Tierra" };

		private readonly float maxVel;
		private WheelAudio wheelAudio;
		private List<PhysicMaterial> physicMaterials = new List<PhysicMaterial>();
		private PlayingAudioId rollingAudio;
		private string currentState;

		public WheelAudioManager(AudioMixer mixer, IBundleService bundleService, float maxVel) : base(mixer, bundleService)
		{
			this.maxVel = maxVel;
		}

		public override string GetPrefabName()
		{
			return PREFAB_NAME;
		}

		public void SetAudioController(WheelAudio wheelAudio)
		{
			this.wheelAudio = wheelAudio;
		}

		public void setPhysicMaterials(PhysicMaterial[] materials)
		{
			physicMaterials = materials == null ? new List<PhysicMaterial>() : new List<PhysicMaterial>(materials);
		}

		/// <summary>
		/// A ground material the scene does not list keeps the surface heard before.
		/// </summary>
		public void PlayGroundSound(VehicleBase.WheelState[] wheelStates)
		{
			if (ObjectUtil.IsNull(wheelAudio))
			{
				return;
			}

			VehicleBase.WheelState grounded = null;
			foreach (VehicleBase.WheelState wheelState in wheelStates)
			{
				if (wheelState.grounded)
				{
					grounded = wheelState;
					break;
				}
			}

			if (grounded == null)
			{
				if (ObjectUtil.IsNotNull(rollingAudio))
				{
					wheelAudio.Stop(rollingAudio);
					rollingAudio = null;
				}
				return;
			}

			int index = grounded.groundMaterial == null ? -1 : physicMaterials.IndexOf(grounded.groundMaterial.physicMaterial);
			if (index >= 0 && index < RollingStates.Length && RollingStates[index] != currentState)
			{
				currentState = RollingStates[index];
				wheelAudio.SetSwitch(ROLLING_GROUP, currentState);
			}

			if (ObjectUtil.IsNull(rollingAudio))
			{
				rollingAudio = wheelAudio.Play(AudioConstants.Event.Movement_On.Name);
			}
		}

		/// <summary>
		/// Silent at rest, full at the top speed: the speed's share of the top speed in decibels
		/// between muted and 0.
		/// </summary>
		public void ControlAudioMixerVolume(float speed)
		{
			float ratio = maxVel > 0f ? Mathf.Clamp01(speed / maxVel) : 0f;
			SetMixer(SPEED_VOLUME, Mathf.Lerp(MUTED, 0f, ratio));
		}

		public override void Release()
		{
			if (ObjectUtil.IsNotNull(wheelAudio) && ObjectUtil.IsNotNull(rollingAudio))
			{
				wheelAudio.Stop(rollingAudio);
				wheelAudio.Play(AudioConstants.Event.Movement_Off.Name);
			}
			rollingAudio = null;
			wheelAudio = null;
		}
	}
}
