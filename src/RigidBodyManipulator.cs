/*
 * Counts carriable rigidbodies inside this trigger as cargo of the linked container. While the
 * container is not throwing, each new rigidbody tagged Carriable whose mass keeps total cargo
 * under the maximum is recorded once and added as rocks. Leaving the trigger removes a recorded
 * body and subtracts its mass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class RigidBodyManipulator : MonoBehaviour {

	[SerializeField] public CCargoContainer _container;
	List<Rigidbody> _rigidBodysLoaded = new List<Rigidbody>();
	
	void OnTriggerStay(Collider col) {  
	if( _container._containerState != TContainerState.THROW ) {
			Rigidbody t_rb = col.attachedRigidbody;
			if (t_rb && ! _rigidBodysLoaded.Contains(t_rb) ) {
				// The comparison is strict: with 900 kg loaded and a 1000 kg maximum, a 100 kg
				// rock is refused.
				bool comparar = _container.GetCargo() + t_rb.mass < _container._maxCargo;

				if (t_rb.CompareTag("Carriable") && comparar) {
					_rigidBodysLoaded.Add(t_rb);
					
					_container.AddCargo(t_rb.mass, TCargoType.Rocks);
					
				}
			}
		}
	}

	void OnTriggerExit(Collider col) {
		Rigidbody t_rb = col.attachedRigidbody;

		if (t_rb && t_rb.CompareTag("Carriable")) {
			// Exit also runs during throwing, but only bodies recorded on entry are subtracted, so
			// the cargo never loses mass it did not gain here.
			bool inContainer = _rigidBodysLoaded.Contains(t_rb);
			if (inContainer) {
				_rigidBodysLoaded.Remove(t_rb);
				_container.AddCargo(-t_rb.mass, TCargoType.Rocks);
			}
		}
	}

	void OnDestroy() {
		_rigidBodysLoaded.Clear();
		_rigidBodysLoaded = null;

	}
}
