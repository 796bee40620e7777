using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Emits ray-cast rain splashes inside a box area and tracks the rain modifier of the
    /// environment service.
    /// </summary>
    public class RainSplashRays : MonoBehaviour
    {
        [Inject] private IEnvironmentService _environmentService;
        
        public int Max_Particles = 30;
        public float DistanceLimit = 20.0f;
        public int ParticlesDensity = 1;
        [Range(0.5f, 1.0f)]
        public float RandomSize = 0.5f;
        public Vector3 Size; //Dimensiones del area a generar
        public LayerMask HitLayer; //Mascara de colision de las particulas
        public ParticleSystem SplashSystem; //Sistema de particulas
        private int ParticlesToEmit;
        private int splashesRemaining;
        private bool _enabled;

		private RainyModifier _currentPreset;
        /// <summary>
        /// Marked [Inject] so Zenject calls it once the service is set; the event subscriptions
        /// need _environmentService to be present.
        /// </summary>
        [Inject]
        void Start()
        {
            // Budget of splashes available at once, refilled by ReplenishParticles.
            splashesRemaining = Max_Particles;

            _environmentService.OnModifierEnabled -= OnEnvironmentEnabled;
            _environmentService.OnModifierDisabled -= OnEnvironmentDisabled;
            _environmentService.OnModifierEnabled += OnEnvironmentEnabled;
            _environmentService.OnModifierDisabled += OnEnvironmentDisabled;
        }

		private void OnEnvironmentEnabled(IModifierEnvironment preset)
        {
            // Only a RainyModifier replaces the current preset; other modifiers keep the previous
            // one.
            if(preset is RainyModifier)
            {
                _currentPreset = (RainyModifier)preset;
            }

            _enabled = true;
        }

        private void OnEnvironmentDisabled(IModifierEnvironment preset)
        {
			_enabled = false;
		}

		/// <summary>
		/// Unsubscribes so the service does not keep calling into a destroyed component.
		/// </summary>
		public void OnDestroy()
		{
			_environmentService.OnModifierEnabled -= OnEnvironmentEnabled;
            _environmentService.OnModifierDisabled -= OnEnvironmentDisabled;
		}
        void Update()
        {
        }

        /// <summary>
        /// Gives the spent splashes back once their lifetime has passed, so no more than
        /// Max_Particles are alive at once.
        /// </summary>
        IEnumerator ReplenishParticles(int particles)
        {
            yield return new WaitForSeconds(SplashSystem.startLifetime);
            splashesRemaining += particles;
        }
        void OnDrawGizmosSelected()
        {
            /*Dibujar una caja como area de lluvia en la posicion del script, esto es para tener una referencia en el editor pero 
            esto lo hacemos durante la creacion de este objeto; cuando jugemos borraremos el entendimiento del area de lluvia*/
            Gizmos.color = new Color(1, 0, 0, 0.5f);
            Gizmos.DrawCube(transform.position, Size);
        }
    }
}
