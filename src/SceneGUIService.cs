using TellaDor;
using TellaDor.Services;
using Zenject;

/// <summary>
/// Servicio de scena que informa de los eventos de Exit y Error.
/// Generalmente pasa al GUIService de forma generica dichos eventos, para que las secuencias normalizadas realizadas por el service puedan
/// ser abortadas inmediatamente
/// </summary>
public class SceneGUIService : AbstractService, ISceneGUIService
{
    /// <summary>
    /// Scene GUI service that registers itself with the global GUI service, so exit and error
    /// events reach it.
    /// </summary>
    private readonly IGUIService guiService;

    [Inject]
    private ProductFsmFactory fsmFactory;

    [Inject]
    private ExitGUIControlSignal exitSignal;

    [InjectOptional]
    private SimClosingNetSessionSignal simClosingSignal;

    #region Constructor
    public SceneGUIService(ServiceHelper serviceHelper,DiContainer container,IGUIService guiService) : base(serviceHelper)
    {
        this.Container = container;
        this.guiService = guiService;
    }
    #endregion

    #region IService implementation
    public override event TellaDor.Services.ServiceReady OnServiceReady;

    public override event TellaDor.Services.ServiceInitializationFailed OnServiceFailed;
    public DiContainer Container { get; private set; }
    #endregion

    #region ISceneService
    /// <summary>
    /// A second initialization reports group 19, code 1 through OnServiceFailed and returns without
    /// subscribing again.
    /// </summary>
    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        if (CheckInstance())
        {
            if (OnServiceFailed != null)
            {
                OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE, string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
            }
            return;
        }
        // Subscription happens before the ready flag is set, so listeners notified as ready can
        // already rely on the GUI link.
        guiService.SubscribeSceneGUI(this); 
        exitSignal.Listen(OnExit);
        if (ObjectUtil.IsNotNull(simClosingSignal))
        {
            simClosingSignal.Listen(OnExit);
        }
        IsServiceReady = true;
        if (ObjectUtil.IsNotNull(OnServiceReady))
        {
            OnServiceReady(this);
        }
    }

    public void FinalizeInScene()
    {
        exitSignal.Unlisten(OnExit);
        if (ObjectUtil.IsNotNull(simClosingSignal))
        {
            simClosingSignal.Unlisten(OnExit);
        }
    }

    public void OnExerciseEndInScene()
    {
        // Only clears the ready flag; the subscription to the GUI service is left in place.
        IsServiceReady = false;
    }

    #endregion

    /// <summary>
    /// The scene's exit (the replay panel's Exit; at the instructor, the simulator closing its
    /// session), heard from the scene's initialisation to its end, is passed on as the GUI's
    /// buttons pass their events: Exit to the simulator and login FSMs, whose running sequence
    /// leaves the scene.
    /// </summary>
    private void OnExit()
    {
        fsmFactory.CreateSimulatorFsm().GetComponent<PlayMakerFSM>().SendEvent("Exit");
        fsmFactory.CreateLoginFsm().GetComponent<PlayMakerFSM>().SendEvent("Exit");
    }
}
