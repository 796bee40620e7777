/*
 * Keeps each tile of a mesh zone in high or low detail by its horizontal distance from the main
 * camera, and merges all distant low-res tiles into one mesh drawn by a filter and renderer added
 * to the controller's own object. The factory adds the controller to the zone's object and assigns
 * the zone. Injection then resets the tuning values and adds the filter and renderer. InitLOD must
 * follow both steps, since it reads the zone and starts the refresh loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services;
using Zenject;

namespace Assets.tellador.platform.DeformableMeshes
{
	public class DeformableMeshLODController : MonoBehaviour
	{
		private Transform _camera;
		private MeshFilter _filter;
		private Vector3 _previousPos;

		private List<Mesh> _activeList;

		[Inject]
		private IAWSCameraService _cameraService;

		[SerializeField]
		private List<MeshFilter> _meshFilters;

		[SerializeField]
		private float _distance = 50;

		[SerializeField]
		private float _refreshTime = 1;

		[SerializeField]
		private float _garbageCollectorRefreshTime = 2;

		[SerializeField]
		private float _refreshRange = 2;

		// This is how we check if the mesh controller has been moved
		private Vector3 _fakeNullValue = Vector3.up * 1000;

		private List<MeshFilter> _highResList = new List<MeshFilter>();
		private List<MeshFilter> _lowResList = new List<MeshFilter>();

		private bool _listPopulated = true;

		[Inject]
		private IMiningOperationsService _miningOperationsService;

		private DeformableMeshZone _deformableMeshZone;

		public List<MeshFilter> MeshFilters
		{
			get
			{
				return this._meshFilters;
			}
		}

		public DeformableMeshZone MeshZone
		{
			get
			{
				return _deformableMeshZone;
			}
			set
			{
				_deformableMeshZone = value;
			}
		}

		MeshRenderer _lowMeshRenderer;
		bool _initialized = false;

		public void InitLOD()
		{

			_lowMeshRenderer.sharedMaterial = _deformableMeshZone.ArrayMesh[0].GraphicMaterial;

			// Derives the detail radius from zone size, replacing the value set at injection; for
			// example, 4 tiles of 9 units give 36.
			_distance = _deformableMeshZone.NumOfTiles * _deformableMeshZone.SquareForMesh;

			InitializeMeshLists();

			StartCoroutine(Remesh());
		}

		[Inject]
		void InitializePostInject()
		{
			_camera = _cameraService.MainCamera;
			_activeList = new List<Mesh>();

			// These fixed values override whatever was serialized in the inspector.
			_distance = 36;
			_refreshTime = 1;
			_refreshRange = 2;
			_garbageCollectorRefreshTime = 2;

			// This is how we check if the mesh controller has been moved
			_fakeNullValue = Vector3.up * 1000;
			// Starting at the sentinel forces the first pass of Remesh to rebuild at once.
			_previousPos = _fakeNullValue;

			_listPopulated = true;


			_filter = gameObject.AddComponent<MeshFilter>();
			_lowMeshRenderer = gameObject.AddComponent<MeshRenderer>();
		}

		private IEnumerator Remesh()
		{
			while (true)
			{
				// Camera movement is measured in 3D, while tile distance below uses only X and Z.
				float tempDistance = (_previousPos - _camera.position).magnitude;

				if (_previousPos == _fakeNullValue ||
						tempDistance > _refreshRange)
				{
					_previousPos = _camera.position;
					_activeList.Clear();
					List<Matrix4x4> addMatrixList = new List<Matrix4x4>();

					for (int i = 0; i < _meshFilters.Count; i++)
					{
						Vector3 tempVector = _meshFilters[i].transform.parent.position;
						float temp1 = tempVector.x - _camera.position.x;
						float temp2 = tempVector.z - _camera.position.z;
						// Comparing squared values avoids a square root; a tile parent 30 east and
						// 40 north of the camera gives 2500, above 36 squared (1296), so it goes
						// low-res.
						float tempDist = temp1 * temp1 + temp2 * temp2;

						if (tempDist > _distance * _distance)
						{
							_activeList.Add(_meshFilters[i].sharedMesh);
							// Maps the tile's world placement into this object's local space, so
							// the combined mesh draws where the tiles stand.
							addMatrixList.Add(transform.worldToLocalMatrix *
								_meshFilters[i].transform.localToWorldMatrix);

							// disable the high res one
							var renderer = _highResList[i].GetComponent<Renderer>();
							if (renderer.enabled == true)
								renderer.enabled = false;
						}
						else
						{
							// enable the high res one
							var renderer = _highResList[i].GetComponent<Renderer>();
							if (renderer.enabled == false)
								renderer.enabled = true;
						}
					}

					CombineInstance[] combineInstance =
							new CombineInstance[_activeList.Count];

					for (int i = 0; i < _activeList.Count; i++)
					{
						combineInstance[i].mesh = _activeList[i];
						combineInstance[i].transform = addMatrixList[i];
					}


					// Destroying the previous combined mesh keeps each rebuild from leaving the
					// old one allocated.
					Destroy(_filter.mesh);

					_filter.mesh = new Mesh();
					// All tiles merge into one submesh, drawn with the single material taken from
					// the first tile in InitLOD.
					_filter.mesh.CombineMeshes(combineInstance, true);
					_filter.GetComponent<Renderer>().receiveShadows = true;

				}
				yield return new WaitForSeconds(_refreshTime);
			}
		}

		private void InitializeMeshLists()
		{
			for (int i = 0; i < _deformableMeshZone.ArrayMesh.Length; i++)
			{
				_highResList.Add(_deformableMeshZone.ArrayMesh[i].HighResMeshFilter);
				_lowResList.Add(_deformableMeshZone.ArrayMesh[i].LowResMeshFilter);
				// Low-res tiles are hidden, so they appear only through the combined mesh.
				_deformableMeshZone.ArrayMesh[i].LowResMeshFilter.gameObject.SetActive(false);
			}
			_meshFilters = _lowResList;
		}
	}


	public class DeformableMeshLODFactory
				: Factory<DeformableMeshZone, DeformableMeshLODController>
	{
		DiContainer _container;

		public DeformableMeshLODFactory(DiContainer container)
		{
			_container = container;
		}

		public DeformableMeshLODController Create(DeformableMeshZone meshZone)
		{
			var meshLODController = _container.InstantiateComponent<DeformableMeshLODController>
				(meshZone.gameObject);
			meshLODController.MeshZone = meshZone;
			return meshLODController;
		}
	}
}
