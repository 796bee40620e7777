/*
 * Throttles rearview-style cameras. SubscribeCamera registers a camera with the renderer that
 * shows its image, disables the camera and restarts one UpdateCameras loop. Each frame that loop
 * enables at most three subscribed cameras in round-robin order, and only when their renderer lies
 * inside an environment camera's frustum. FinalizeInScene clears and nulls the camera list, and
 * InitializeInScene replaces it with a new one.
 */
using System.Collections;
using TellaDor;

using TellaDor.Services;



using System.Collections.Generic;

using TellaDor.Services.VR;

using UnityEngine;

using Zenject;



public class FrameRateService : MonoService, IFrameRateService {

    public class FrameRateCamera {



        public FrameRateCamera(float minFPS, float maxFPS) {

            // Frame rates become frame times in seconds: minFPS 30 and maxFPS 60 give MaxDelta
            // ≈0.033, RequiredDelta ≈0.0167 and RequiredDeltaMilliseconds ≈16.7; a rate of 0 gives
            // an infinite delta.
            RequiredDelta = 1/maxFPS;

            MaxDelta = 1/minFPS;

            LastDelta = RequiredDelta;

        }



        public float LastDelta {

            get; set;

        }

        public float MaxDelta {

            get; set;

        }

        public float RequiredDelta {

            get;

            set;

        }

        public float RequiredDeltaMilliseconds {

            get { return RequiredDelta * 1000; }

        }
    }



    [Inject]

    private ICoroutineService coroutineService;



    [Inject]

    private IAWSCameraService cameraService;



    [Inject]

    private IGlobalVRService globalVrService;



    /// <summary>
    /// Round-robin cursor into _camerasToRender, kept below its count after each step.
    /// </summary>
    private int _cameraToUpdate = 0;

    private List<Camera> _camerasToRender = new List<Camera>();

    /// <summary>
    /// Maps each camera to the renderer whose visibility decides whether it renders; Add throws if
    /// the same camera is subscribed twice.
    /// </summary>
    private Dictionary<Camera, Renderer> _renderers = new Dictionary<Camera, Renderer>();

    private int _camerasPerFrame = 3;

    public void SubscribeCamera(Camera camera, float minFPS, float maxFPS, Renderer rearviewRenderer) {

        _renderers.Add(camera, rearviewRenderer);

        _camerasToRender.Add(camera);

        // Disabled straight away; from here on, only UpdateCameras turns it on.
        camera.enabled = false;

        // Stops this component's running coroutines so that a single update loop survives each new
        // subscription.
        StopAllCoroutines();

        StartCoroutine(UpdateCameras());
    }



    /// <summary>
    /// Every frame the subscribed cameras are switched off and the next _camerasPerFrame of them,
    /// taken in turn, are switched on for that frame if the main camera sees their mirror; with
    /// more cameras than that, each renders every few frames.
    /// </summary>
    private IEnumerator UpdateCameras() {
        while (true) {
            yield return null;

            foreach (Camera camera in _camerasToRender)
                camera.enabled = false;

            int camerasThisFrame = Mathf.Min(_camerasPerFrame, _camerasToRender.Count);
            for (int i = 0; i < camerasThisFrame; i++) {
                Camera camera = _camerasToRender[_cameraToUpdate % _camerasToRender.Count];
                // With 5 cameras and 3 per frame, frame one checks indices 0, 1 and 2, and frame
                // two checks 3, 4 and 0.
                _cameraToUpdate = (_cameraToUpdate + 1) % _camerasToRender.Count;
                camera.enabled = IsVisibleFromMainCamera(_renderers[camera]);
            }
        }
    }

    private bool IsVisibleFromMainCamera(Renderer renderer) {
        foreach (Camera camera in cameraService.MainLogicCamera.EnvironmentCameras) {
            if (IsVisibleFrom(renderer, camera))
                return true;
        }
        return false;
    }



    private bool IsVisibleFrom(Renderer renderer, Camera camera) {

        // The renderer's axis-aligned bounds are tested against the frustum planes, so a partly
        // visible box counts as visible.
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);

        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);

    }

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration) {

        if (CheckInstance()) {

            if (OnServiceFailed != null) OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,

                    string.Format("Service {0} has been instanced twice", ServiceName));

            return;

        }

        _camerasToRender = new List<Camera>();

        IsServiceReady = true;

        if (ObjectUtil.IsNotNull(OnServiceReady))

            OnServiceReady(this);

    }



    public void OnExerciseEndInScene() {

        IsServiceReady = false;

    }



    public void FinalizeInScene() {

        coroutineService.StopAllCoroutines(this);

        _camerasToRender.Clear();

        _camerasToRender = null;

    }



    public override event ServiceReady OnServiceReady;

    public override event ServiceInitializationFailed OnServiceFailed;

}
