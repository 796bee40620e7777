// Stand-in for PlayMaker's PlayMakerFSM component: runs one Fsm on its GameObject. The Fsm is
// built from a definition (see FsmDefinitionLoader) when it is first asked for, which may be
// before Awake (an injector reaching the actions while the prefab is instantiated); Start enters
// the start state; Update, FixedUpdate and LateUpdate drive the actions; disabled, the FSM stops
// and starts again when enabled (Fsm.RestartOnEnable).
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    /// <summary>Every enabled FSM component, for events sent to all FSMs.</summary>
    internal static readonly List<PlayMakerFSM> EnabledFsms = new List<PlayMakerFSM>();

    /// <summary>Stand-in: path of the FSM definition file, relative to Application.dataPath (e.g. fsm/Simulator.xml).</summary>
    public string fsmDefinition;

    /// <summary>Definition text given by LoadDefinition; kept, so copies of this object build the same FSM.</summary>
    [SerializeField]
    private string fsmDefinitionXml;

    private Fsm fsm;
    private string builtFrom;

    /// <summary>Built on first use; rebuilt while not started if the definition was set or changed since.</summary>
    public Fsm Fsm
    {
        get
        {
            EnsureBuilt();
            return fsm;
        }
    }

    public FsmVariables FsmVariables
    {
        get { return Fsm.Variables; }
    }

    internal string FsmName
    {
        get { return Fsm.Name; }
    }

    public string ActiveStateName
    {
        get { return Fsm.ActiveStateName; }
    }

    /// <summary>Stand-in: builds this component's FSM from definition text (before Start, so it replaces any built one).</summary>
    public Fsm LoadDefinition(string definitionXml)
    {
        fsmDefinitionXml = definitionXml;
        Build();
        return fsm;
    }

    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }

    private string Definition
    {
        get { return !string.IsNullOrEmpty(fsmDefinitionXml) ? fsmDefinitionXml : fsmDefinition; }
    }

    private void Build()
    {
        Fsm built;
        if (!string.IsNullOrEmpty(fsmDefinitionXml))
            built = FsmDefinitionLoader.Load(fsmDefinitionXml);
        else if (!string.IsNullOrEmpty(fsmDefinition))
            built = FsmDefinitionLoader.LoadFile(fsmDefinition);
        else
            built = new Fsm();
        builtFrom = Definition;
        fsm = built;
        built.Init(this);
    }

    private void EnsureBuilt()
    {
        if (fsm == null || (!fsm.Started && builtFrom != Definition))
            Build();
    }

    private void Awake()
    {
        EnsureBuilt();
    }

    private bool stoppedOnDisable;

    private void OnEnable()
    {
        EnabledFsms.Add(this);
        if (stoppedOnDisable)
        {
            stoppedOnDisable = false;
            fsm.Start();
        }
    }

    private void OnDisable()
    {
        EnabledFsms.Remove(this);
        if (fsm != null && fsm.Started && fsm.RestartOnEnable)
        {
            fsm.Stop();
            stoppedOnDisable = true;
        }
    }

    private void Start()
    {
        Fsm.Start();
    }

    private void Update()
    {
        Fsm.Update();
    }

    private void FixedUpdate()
    {
        Fsm.FixedUpdate();
    }

    private void LateUpdate()
    {
        Fsm.LateUpdate();
    }
}
