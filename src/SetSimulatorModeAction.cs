using UnityEngine;
using TellaDor.SimulatorModes;
using Zenject;
using HutongGames.PlayMaker;

/// <summary>
/// Action que setea el modo de la aplicación
/// </summary>
[ActionCategory("JALTALOR Configuration")]
public class SetSimulatorModeAction : FsmStateAction
{
    [Inject]
    private ISimulatorModes simMode;
    public Mode modeSelected;

    /// <summary>
    /// Método que setea el nuevo modo de la aplicación
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        this.simMode.Mode = this.modeSelected;
        Finish();
    }
}
