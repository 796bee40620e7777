using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;
using Zenject;

/// <summary>
/// Spawns a dump truck at the lane the player enters and releases it with the horn.
/// </summary>
public class CargoDumperSpawnerManager : MonoBehaviour
{
    private IMiningOperationsService miningOperationsService;

    private ISceneryCargoManager sceneryCargoManager;

    /// <summary>
    /// Input action id of the horn.
    /// </summary>
    private const int actionClaxon=40;


    [Inject]
    private IInputService inputService;
    // Contiene la jerarquia de los objetos que llaman al dumper (SecondaryDeadZoneDescriptor es objeto al que se vincula el código)
    // Ejemplo:
    // DumperCallZone
    //         - SecondaryDeadZone (Dos SecondaryDeadZoneDescriptor)
    //               - SecondaryDeadZoneDescriptor
    //         - SecondaryDeadZone
    //               - SecondaryDeadZoneDescriptor
    private DumperCallZoneDescriptor[] dumperCallZones;
    private bool hornPressed;

    private int zoneID;
    private TSTrafficAI dumper;
    private Rigidbody dumperRB;
    private bool dumperIsLeaving;
    
    // Entry point. Se suscribe el los eventos de entrada y salida de cada uno de los objetos (callDumper) de la lista
    // y se pasan a datos sus iDs para enviar la comunicacion
    public void Initialize(IMiningOperationsService _miningOperationsService)
    {
        if (!inputService.IsServiceReady)
        {
            // The current horn state is read once the input service becomes ready.
            inputService.OnServiceReady += (x) =>
            {
                hornPressed = inputService.GetButton(actionClaxon);
             };
        }
        else
            hornPressed = inputService.GetButton(actionClaxon);

        miningOperationsService = _miningOperationsService;
        sceneryCargoManager = miningOperationsService.GetCargoManager();

        // DumperCallZone owns trigger (although trigger is already suscribed in descriptor)
        dumperCallZones = FindObjectsOfType(typeof(DumperCallZoneDescriptor)) as DumperCallZoneDescriptor[];
        
        foreach (var dumperCallZone in dumperCallZones)
        {
            RigidBodyObservable triggerReceiver = dumperCallZone.gameObject.GetComponent<RigidBodyObservable>();

            triggerReceiver.OnTriggerEnterObserver += StartDumperFlow;
            triggerReceiver.OnTriggerExitObserver += StopDumperFlow;
        }
    }

    private void StartDumperFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            DumperCallZoneDescriptor dumperCallZoneDescriptor = self.GetComponent<DumperCallZoneDescriptor>();
            // Only one lane is tracked; entering another zone overwrites it.
            zoneID = dumperCallZoneDescriptor.LaneID;

            // Both press and release go to ReleaseDumper so it can reset hornPressed when the horn
            // is let go.
            inputService.SubscribeButtonPressed(ReleaseDumper, actionClaxon);
            inputService.SubscribeButtonReleased(ReleaseDumper, actionClaxon);

            // Coroutines are started by name so that StopCoroutine by name can stop them.
            StartCoroutine("CheckDumper");
        }
    }

    private void StopDumperFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            UnloadZoneContainer unloadZoneContainer = GetComponent<UnloadZoneContainer>();

            inputService.UnsubscribeButtonPressed(ReleaseDumper, actionClaxon);
            inputService.UnsubscribeButtonReleased(ReleaseDumper, actionClaxon);

            StopCoroutine("CheckDumper");
        }
    }

    //Comprueba si existen y/o están activados dumpers. Pasado un intervalo lo vuelve a intentar.
    //De ésta manera se evita que un dumper al salir de escena cuando la setValue está incatiada pueda re-spawnarse.
    private IEnumerator CheckDumper()
    {
        // Polls every 0.3 s and spawns a new truck only once the current one is gone or disabled.
        while (dumper != null && dumper.isActiveAndEnabled)
        {
            yield return new WaitForSeconds(0.3f);
        }
        dumper = null;
        dumperIsLeaving = false;
        SpawnDumper();
    }

    private IEnumerator KinematicDumper()
    {
        // Delay before the spawned truck is made kinematic and kept in place.
        yield return new WaitForSeconds(0.3f);

        dumperRB = dumper.GetComponent<Rigidbody>();
        dumperRB.isKinematic = true;
        dumperRB.interpolation = RigidbodyInterpolation.None;
    }

    private void SpawnDumper()
    {
        // Sets zoneID before this runs; the lane comes from the last zone entered.
        dumper = miningOperationsService.SpawnCargoDumper(zoneID);

        UnloadZoneContainer[] dumperUnloadZoneContainters = dumper.GetComponentsInChildren<UnloadZoneContainer>();

        foreach (var unloadZoneContainer in dumperUnloadZoneContainters)
        {
            sceneryCargoManager.SubscribeToCargoOperations(unloadZoneContainer);
        }
        
        dumper.Pause();
        StartCoroutine("KinematicDumper");
        // Restarts polling so a replacement spawns once this truck leaves.
        StartCoroutine("CheckDumper");
    }
    //se suscribe a los eventos push del claxon.
    private void ReleaseDumper(InputEventData inputEventData)
    {
        // Acts only on a fresh press with the truck almost stopped; hornPressed blocks a held horn
        // from firing again.
        if ((inputService.GetButton(inputEventData.GetActionId()))
            && !hornPressed && dumper != null && dumper.CarSpeed <= 1f)
         {
            // Restores physics on the truck before resuming it.
            StopCoroutine("KinematicDumper");
            dumperRB = dumper.GetComponent<Rigidbody>();
            dumperRB.interpolation = RigidbodyInterpolation.Interpolate;
            dumperRB.isKinematic = false;
            hornPressed = true;
            dumper.Resume();
            dumperIsLeaving = true;
            StartCoroutine("UnsubscribeDumper");
        }
        if (!inputService.GetButton(inputEventData.GetActionId()))
        {
            hornPressed = false;
        }
    }

    private IEnumerator UnsubscribeDumper()
    {

        // Waits 1 s before cargo operations on the leaving truck are dropped.
        yield return new WaitForSeconds(1);
        UnloadZoneContainer[] UZContainers = dumper.GetComponentsInChildren<UnloadZoneContainer>();

        foreach (var unloadZoneContainer in UZContainers)
        {
            sceneryCargoManager.UnsubscribeToCargoOperations(unloadZoneContainer);
        }

    }

    // Propiedad de la respawn en progreso desde el Cargo Dumper Spawner Manager
    public bool DumperIsLeaving
    {
        get { return this.dumperIsLeaving; }
    }
    

    /// <summary>
    /// Initialize must have run first, or dumperCallZones is null and the loop throws.
    /// </summary>
    public void Dispose()
    {
        StopAllCoroutines();
        // DumperCallZone owns trigger (although trigger is already suscribed in descriptor)
        foreach (var dumperCallZone in dumperCallZones)
        {
            RigidBodyObservable triggerReceiver = dumperCallZone.gameObject.GetComponent<RigidBodyObservable>();

            triggerReceiver.OnTriggerEnterObserver -= StartDumperFlow;
            triggerReceiver.OnTriggerExitObserver -= StopDumperFlow;
        }
    }
}
