using TellaDor.Log;
using UnityEngine;
using UnityEngine.Audio;

namespace TellaDor.Services
{
	/// <summary>
	/// Base of the vehicle's audio managers (motor, cabin, wheels). A manager drives the sounds of its
	/// audio controller, the component of the vehicle's audio piece that registers with the vehicle
	/// audio service, and the volumes of its mixer. Its audio piece is loaded by name from the
	/// bundles.
	/// </summary>
	public abstract class VehicleAudioManager
	{
		/// <summary>
		/// Mixer parameters: the level of the sounds heard from inside the cabin and from outside,
		/// in decibels, and the speed-driven volume.
		/// </summary>
		public const string INTERIOR_VOLUME = "InteriorVolume";
		public const string EXTERIOR_VOLUME = "ExteriorVolume";
		public const string SPEED_VOLUME = "SpeedVolume";

		/// <summary>
		/// The level of a group that is not heard.
		/// </summary>
		public const float MUTED = -80f;

		protected readonly IExtendedLogger logger = LogManager.Instance.GetLogger();
		protected readonly AudioMixer mixer;
		protected readonly IBundleService bundleService;

		protected VehicleAudioManager(AudioMixer mixer, IBundleService bundleService)
		{
			this.mixer = mixer;
			this.bundleService = bundleService;
		}

		/// <summary>
		/// The audio piece loaded from the bundles, once loaded.
		/// </summary>
		public GameObject AudioPrefab { get; private set; }

		/// <summary>
		/// The bundle asset name of the manager's audio piece.
		/// </summary>
		public abstract string GetPrefabName();

		public void OnLoadFromBundle(Object prefab)
		{
			AudioPrefab = prefab as GameObject;
			logger.Log(GetType().Name, "Audio piece loaded: " + GetPrefabName());
		}

		/// <summary>
		/// Inside the cabin the interior group is heard and the exterior one muted; outside, the other
		/// way round.
		/// </summary>
		public void HearSoundFromExterior(bool exterior)
		{
			SetMixer(INTERIOR_VOLUME, exterior ? MUTED : 0f);
			SetMixer(EXTERIOR_VOLUME, exterior ? 0f : MUTED);
		}

		/// <summary>
		/// Stops the controller's sounds and lets it go.
		/// </summary>
		public abstract void Release();

		protected void SetMixer(string parameter, float value)
		{
			if (ObjectUtil.IsNotNull(mixer))
			{
				mixer.SetFloat(parameter, value);
			}
		}
	}
}
