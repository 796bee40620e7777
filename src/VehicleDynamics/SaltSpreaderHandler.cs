/*
 * Plays a salt spreader's child particle systems while it is on and sets their opacity by its
 * spread rate. Init must be called with the snow plow first: it caches the child systems and
 * subscribes to the spreader's status event. Switching on starts the systems and a per-frame
 * coroutine; switching off stops them and clears _isOn, which ends that coroutine's loop on its
 * next check.
 */
using System.Collections.Generic;
using Rewired;
using TellaDor.Services;
using TellaDor.Vehicles;
using TellaDor.Log;
using UnityEngine;

namespace VehicleDynamics
{
	public class SaltSpreaderHandler : MonoBehaviour, ISaltSpreaderHandler
	{
		#region Coroutine

		ICoroutineService _coroutineService;

		[Zenject.Inject]
		private void Inject(ICoroutineService coroutineService)
		{
			this._coroutineService = coroutineService;
		}

		#endregion
		
		#region Implementation

		ISnowPlow _snowPlow;
		private ParticleSystem[] _particleSystems;
		private ISaltSpreader _saltSpreader;

		public void Init(ISnowPlow snowPlow)
		{
			_snowPlow = snowPlow;
			_saltSpreader = snowPlow.SaltSpreader;
			_particleSystems = transform.GetComponentsInChildren<ParticleSystem>();

			_saltSpreader.OnChangeSaltSpreaderStatus += OnChangeSaltSpreaderStatus;
		}

		void OnChangeSaltSpreaderStatus()
		{
			if (_saltSpreader.IsOn)
			{
				foreach (ParticleSystem particles in _particleSystems)
				{
					particles.Play();
				}

				_coroutineService.StartCoroutine(this, UpdateParticleSystems());
			}
			else
			{
				foreach (ParticleSystem particles in _particleSystems)
				{
					particles.Stop();
				}
				_coroutineService.StopCoroutine(this, UpdateParticleSystems());
				_isOn = false;
			}
		}

		private bool _isOn;
		IEnumerator<float> UpdateParticleSystems()
		{
			_isOn = true;
			
			// The first colour update comes one frame after _isOn is set.
			yield return CoroutineUtils.WaitForTheNextFrame();
			
			while (_isOn)
			{
				foreach (ParticleSystem particles in _particleSystems)
				{
					ParticleSystem.MainModule emitter = particles.main;
					Color newColor = emitter.startColor.color;

					// Only alpha changes: SpreadRate 0.25 gives new particles a quarter opacity in
					// their existing colour, and assigning through the module changes the particle
					// system.
					newColor = new Color(newColor.r, newColor.g, newColor.b, _saltSpreader.SpreadRate);
					emitter.startColor = newColor;
				}

				yield return CoroutineUtils.WaitForTheNextFrame();
			}
		}

		#endregion

		void OnDestroy()
		{
			_saltSpreader.OnChangeSaltSpreaderStatus -= OnChangeSaltSpreaderStatus;
			_particleSystems = null;
			_coroutineService.StopCoroutine(this, UpdateParticleSystems());
			_isOn = false;
		}
	}
}
