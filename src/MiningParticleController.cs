/*
 * Drives particle effects on the main vehicle from cargo changes and speed. Once the vehicle
 * service reports ready, it sorts the vehicle's particle descriptors into dig, throw and movement
 * groups, subscribes to the cargo container's ratio changes, and enables itself. A drop in cargo
 * plays the throw emitters and any other change plays the dig emitters, restarting a timer. Update
 * stops both groups after particleOffsetTime seconds and starts or stops the movement emitters
 * around a speed threshold.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using VehicleDynamics;

public class MiningParticleController : MonoBehaviour {

	private List<MiningParticleDescriptor> _throwParticleDescriptors = new List<MiningParticleDescriptor>();
	private List<MiningParticleDescriptor> _diggParticleDescriptors = new List<MiningParticleDescriptor>();
	private List<MiningParticleDescriptor> _movementParticleDescriptors = new List<MiningParticleDescriptor>();		

	public float particleOffsetTime = 2f;
	public CCargoContainer _cargoContainer;

	VehicleDynamics.IVehicleRigidbody _vehicleRigidboby;
	[Inject]
	IVehicleService _vehicleService;
	float _timeTillSleep, _lastTime;
	bool movementActive;
	[Inject]
	void Initialize() {
		this._vehicleService.SubscribeVehicleReady(this.OnVehicleServiceReady);
		// Stays disabled until the vehicle is ready, because Update reads _vehicleRigidboby, which
		// is fetched only in OnVehicleServiceReady.
		this.enabled = false;
	}

	void OnVehicleServiceReady() {
		var _particlesArray = this._vehicleService.MainVehicle.GetComponentsInVehicle<MiningParticleDescriptor>();
		foreach (var descriptor in _particlesArray) {
			if (descriptor.ParticleEmmiterType == TMiningParticleSystem.DIGGER) {
				this._diggParticleDescriptors.Add(descriptor);
			} else if (descriptor.ParticleEmmiterType == TMiningParticleSystem.THROWER) {
				this._throwParticleDescriptors.Add(descriptor);
			} else if (descriptor.ParticleEmmiterType == TMiningParticleSystem.MOVEMENT) {
				this._movementParticleDescriptors.Add(descriptor);
			}
		}

		_cargoContainer.OnRatioVariation += _cargoContainer_OnRatioVariation;
		_vehicleRigidboby = this._vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IVehicleRigidbody>();
		this.enabled = true;


	}



	void _cargoContainer_OnRatioVariation(float previousCargo, float newCargo, TCargoType cargoType) {

		// Equal values fall to the else branch, so a change of zero plays the dig particles.
		if (previousCargo > newCargo) {
			foreach (var descriptor in _throwParticleDescriptors) {
				descriptor.ParticleEmmiter.Play();
			}
		} else {
			foreach (var descriptor in _diggParticleDescriptors) {
				descriptor.ParticleEmmiter.Play();
			}
		}
		// The stop window counts from the latest cargo change, so steady loading keeps the
		// emitters playing.
		_lastTime = Time.timeSinceLevelLoad;
		this.enabled = true;
	}
   	
	void Update() {
		// When the window has passed, throw and dig particles stop; Update keeps running only
		// while there are movement particles to manage.
		if (Time.timeSinceLevelLoad - _lastTime > particleOffsetTime) {
			foreach (var descriptor in _throwParticleDescriptors) {
				descriptor.ParticleEmmiter.Stop();
			}

			foreach (var descriptor in _diggParticleDescriptors) {
				descriptor.ParticleEmmiter.Stop();
			}
			this.enabled = _movementParticleDescriptors.Count > 0;
		}

		// Starting tests SpeedInMeterPerSecond and stopping tests SpeedInKilometersPerHour, each
		// against 5, so the two thresholds differ in units.
		if (!movementActive && _vehicleRigidboby.SpeedInMeterPerSecond() > 5f) {
			
			foreach (var descriptor in _movementParticleDescriptors) {
				descriptor.ParticleEmmiter.Play();
				// The flag is set only inside the loop, so with no movement descriptors it stays
				// false and this branch is retried every frame.
				movementActive = true;
			}
		} else if (movementActive && !(_vehicleRigidboby.SpeedInKilometersPerHour() > 5f))
		{
			foreach (var descriptor in _movementParticleDescriptors)
			{
				descriptor.ParticleEmmiter.Stop();
				movementActive = false;
			}
		}
		
		
	}

}
