/*
 * Zeroes and clears traffic while a deformable surface environment event is enabled, then restores
 * the earlier intensity once the event is disabled. The constructor either hooks up at once or
 * waits for the environment components' OnReady; after that, OnEnvEvent does the work, and
 * Finalize detaches it.
 */
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services
{
	public class DeformableSurfaceTraffic {

		private ITrafficService _trafficService;
		private IEnvironmentComponents _environmentComponents;
		private IDeformableSurfaceEnvironment _dsEnvironment;
		private float _currentTrafficIntensity;

		public DeformableSurfaceTraffic(ITrafficService trafficService, IEnvironmentComponents environmentComponents) {
			_trafficService = trafficService;

			_environmentComponents = environmentComponents;
			if (environmentComponents.IsReady) {
				OnEnvironmentComponentsReady();
			}
			else {
				environmentComponents.OnReady += OnEnvironmentComponentsReady;
			}
		}

		private void OnEnvironmentComponentsReady() {
			// Detaching from OnReady first means that a second ready signal cannot attach
			// OnEnvEvent twice.
			_environmentComponents.OnReady -= OnEnvironmentComponentsReady;
			_dsEnvironment = _environmentComponents.DeformableSurfaceEnvironment;

			if (ObjectUtil.IsNotNull(_dsEnvironment)) {
				_dsEnvironment.OnEnvEvent += OnEnvEvent;
			}
		}

		private void OnEnvEvent(IEnvironmentEvent environmentEvent, bool isEnabled) {
			// The lock flag doubles as a "paused" marker. For example, with intensity 0.6:
			// enabling saves 0.6, sets 0, clears traffic and locks; disabling while locked unlocks
			// and puts back 0.6. A repeated enable while already locked does nothing, so the saved
			// value is not overwritten with 0.
			if (isEnabled && !_trafficService.TrafficIntensityLocked) {
				_currentTrafficIntensity = _trafficService.TrafficIntensity;
				_trafficService.TrafficIntensity = 0f;
				_trafficService.ClearTraffic();
				_trafficService.TrafficIntensityLocked = true;
			}
			else if (!isEnabled && _trafficService.TrafficIntensityLocked) {
				_trafficService.TrafficIntensityLocked = false;
				_trafficService.TrafficIntensity = _currentTrafficIntensity;
			}
		}

		public void Finalize() {
			if (ObjectUtil.IsNotNull(_dsEnvironment)) {
				_dsEnvironment.OnEnvEvent -= OnEnvEvent;
			}
		}
	}
}
