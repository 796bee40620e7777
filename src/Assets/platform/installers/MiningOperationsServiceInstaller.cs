/*
 * Registers the mining operations bindings with the Zenject container, but only when the
 * configured product key is one of two exact values; for any other product the method returns
 * before anything is bound.
 */
using System;
using TellaDor.SimulatorModes;
using TellaDor.Services;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;
using Assets.tellador.platform.DeformableMeshes;

namespace Assets.platform.installers {
	public class MiningOperationsServiceInstaller : SMKMonoInstaller {
		[SerializeField]
		GameObject _miningOperationsServicePrefab;

		public override void InstallBindings() {

			string _productKey = SMKMonoInstaller.Configuration.ProductModel.ProductKey;

			if (_productKey != "MQ" && _productKey != "MQPI") {
				return;
			}

			// Registers the LOD factory that MiningOperationsService receives through its [Inject]
			// method and passes on to the mesh controller.
			Container.BindFactory<DeformableMeshZone, DeformableMeshLODController, DeformableMeshLODFactory>();
						
			Container.Bind<IMiningOperationsService>().To<MiningOperationsService>().FromPrefab(_miningOperationsServicePrefab).AsSingle();
			Container.Bind<ISceneService>().To<MiningOperationsService>().FromPrefab(_miningOperationsServicePrefab).AsSingle();
		}
	}
}
