/*
 * Wires one rearview mirror pivot to its camera and render texture once the vehicle is ready, or
 * straight away in replay. After injection it swaps in the vehicle's real RenderTexture and mirror
 * Renderer, matched by name. It then parents the injected RearviewCameras under itself, points the
 * camera at the texture and registers itself with the rearview service. An optional world-space
 * canvas is attached to the camera, and IsReady and OnReady are set last so listeners see a fully
 * wired mirror.
 */
using UnityEngine;
using TellaDor.Log;
using TellaDor.Services;
using VehicleDynamics;
using TellaDor.SimulatorModes;
using TellaDor.HUD;
using Zenject;

public class RearviewDescriptor : MonoBehaviour
{
    [Inject]
    private IRearviewService _rearviewService;

    [Inject]
    private IVehicleService vehicleService;

    [InjectOptional]
    private ISceneReplayService replayService;

    [Inject]
    private RearviewCameras rearviewCamera;

    [Inject]
    private DiContainer container;

    public bool InvertHAxis;
    public bool InvertVAxis;
    /// <summary>
    /// Set in the Inspector, but Init uses only its name as a key: it is replaced by the vehicle
    /// texture with the same name when one exists, and kept otherwise.
    /// </summary>
    public RenderTexture targetRenderTexture;
    public Renderer rearviewRenderer;


    [SerializeField]
    private string descriptionKey = string.Empty;
    [SerializeField]
    private string idConfig = string.Empty;
    [SerializeField]
    private int idOrder;
    [SerializeField]
    private bool hasCanvas = false;
    [SerializeField]
    private GameObject canvasPrefab;
    [SerializeField]
    private bool isRightRearview = false;

    private GameObject goCanvas;

    protected IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();

    public string DescriptionKey { get { return descriptionKey; } }
    public string IdConfig { get { return idConfig; } }
    public int IdOrder { get { return idOrder; } }
    public RearviewCameras RearviewCamera { get { return rearviewCamera; } }


    public event System.Action OnReady;
    public bool IsReady { get; set; }

    /// <summary>
    /// Runs after Zenject has filled the fields. With no replay service bound the vehicle may not
    /// exist yet, so Init waits for the vehicle-ready callback; in replay the replay objects are
    /// searched directly.
    /// </summary>
    [Inject]
    void AddRearview()
    {
        if (ObjectUtil.IsNull(replayService))
            vehicleService.SubscribeVehicleReady(Init);
        else
            Init();
    }

    private void Init()
    {
        // Must run before SetRenderTexture so the camera renders into the vehicle's texture rather
        // than the serialized one.
        GetTextureFromVehicle();
        this.AddChild(rearviewCamera.transform);
        rearviewCamera.InvertHAxis = InvertHAxis;
        rearviewCamera.InvertVAxis = InvertVAxis;
        SetRenderTexture();
        _rearviewService.AddRearview(this);
        if (hasCanvas && ObjectUtil.IsNotNull(canvasPrefab))
        {
            AddCanvas();
        }

        IsReady = true;
        if (ObjectUtil.IsNotNull(OnReady))
            OnReady();
    }

    private void GetTextureFromVehicle()
    {
        VehicleRearviewsDescriptor descriptor = ObjectUtil.IsNull(replayService)
                                         ? vehicleService.MainVehicle.GetComponentInVehicle<VehicleRearviewsDescriptor>()
                                         : replayService.FindReplayObjectOfType<VehicleRearviewsDescriptor>();
        foreach (var item in descriptor.rearviews)
        {
            if (item.name != this.targetRenderTexture.name)
                continue;

            this.targetRenderTexture = item;
            break;
        }
        // The inner break only leaves the material loop, so scanning continues and the last
        // renderer with a material whose name contains the texture name wins.
        foreach (var item in descriptor.rearviewsRenderers)
        {
            foreach (var mat in item.sharedMaterials)
            {
                if (!mat.name.Contains(this.targetRenderTexture.name))
                    continue;

                this.rearviewRenderer = item;
                break;
            }
        }
    }

    private void AddCanvas()
    {
        // Instantiated through the container so components on the prefab receive their injections;
        // it is then made a child of the camera.
        goCanvas = container.InstantiatePrefab(canvasPrefab);
        goCanvas.transform.parent = rearviewCamera.transform;

        Canvas canvas = goCanvas.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.WorldSpace;
        canvas.worldCamera = rearviewCamera.GetComponent<Camera>();
        canvas.planeDistance = 0.2f;

        // The prefab's first child must hold the IG_RearviewPanelHandler read below; for left
        // mirrors that child is turned 180 degrees around Y.
        if(!isRightRearview)
            goCanvas.transform.GetChild(0).localEulerAngles = new Vector3(0,180,0);

        goCanvas.transform.GetChild(0).GetComponent<IG_RearviewPanelHandler>().isRightRearview = isRightRearview;
    }

    /// <summary>
    /// Adds the camera as children of the Rearview.
    /// Best practise is to encapsulate the camera inside an empty gameobject and pass this as parameter.
    /// </summary>
    public void AddChild(Transform t)
    {
        t.parent = transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
    }

    private void SetRenderTexture()
    {
        rearviewCamera.gameObject.GetComponent<Camera>().targetTexture = targetRenderTexture;
    }

    void OnDestroy()
    {
        // The camera target is cleared before the texture is released so the camera does not keep
        // a released texture. RearviewService.FinalizeInScene may already have released and nulled
        // it, hence the null check.
        rearviewCamera.gameObject.GetComponent<Camera>().targetTexture = null;
        if (targetRenderTexture != null)
        {
            targetRenderTexture.Release();
        }
        targetRenderTexture = null;
    }
}
