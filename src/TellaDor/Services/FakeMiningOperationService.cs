/*
 * A stub IMiningOperationsService that reports itself ready at once but supports almost nothing.
 * Adding or removing a handler on either event throws NotSupportedException. The scene lifecycle,
 * mesh controller, dumper spawner and tile notification methods throw NotImplementedException, and
 * GetCargoManager returns null. Callers can use only ServiceName, IsServiceReady and
 * GetCargoManager without an exception.
 */
using System;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using UnityEngine.Networking;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using Assets.tellador.platform.DeformableMeshes;

namespace TellaDor.Services {
	public class FakeMiningOperationService : IMiningOperationsService {
		public FakeMiningOperationService() {

		}
		public String ServiceName {
			get {
				return "FakeMiningOperationService";
			}
		}


		public bool IsServiceReady {
			get {
				return true;
			}
		}

		/// <summary>
		/// Even subscribing throws, so code that waits on OnServiceReady instead of first checking
		/// IsServiceReady fails with this service.
		/// </summary>
		public event ServiceReady OnServiceReady {
			add {
				throw new NotSupportedException();
			}
			remove {
				throw new NotSupportedException();
			}
		}

		public event ServiceInitializationFailed OnServiceFailed {
			add {
				throw new NotSupportedException();
			}
			remove {
				throw new NotSupportedException();
			}
		}

		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration) {
			throw new NotImplementedException();
		}

		public void FinalizeInScene() {
			throw new NotImplementedException();
		}

		public void OnExerciseEndInScene() {
			throw new NotImplementedException();
		}	

		public DeformableMeshController GetDeformableMeshController() {
			throw new NotImplementedException();
		}

				/// <summary>
				/// The only member here returning a manager without throwing, so callers must
				/// handle null.
				/// </summary>
				public ISceneryCargoManager GetCargoManager() {
			return null;
		}

				public CargoDumperSpawnerManager GetCargoDumperSpawnerManager() {
			throw new NotImplementedException();
		}

				public TSTrafficAI SpawnCargoDumper(int laneindex) {
			throw new NotImplementedException();
		}

				public void NotifyMeshTileModified(int zoneid, int tileindex) {
			throw new NotImplementedException();
		}
	}
}
