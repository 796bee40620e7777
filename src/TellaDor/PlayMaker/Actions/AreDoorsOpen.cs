/*
 * Reports whether any door on the user vehicle or its trailers is open, writing the answer into
 * the DoorsOpen FSM bool on enter and, when everyFrame is set, on each update. The door
 * collections are looked up once, when the vehicle service signals that the vehicle is ready. They
 * are cached in fields that the per-frame check reads. Until that callback has run, both caches
 * are null and the bool is left untouched.
 */
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;


namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Check if truck-bus-minibus doors are open or not")]
    public class AreDoorsOpen : HutongGames.PlayMaker.FsmStateAction
    {
        IVehicleService vehicleService;
        IVehicle mainVehicle;
        /// <summary>
        /// Null when the main vehicle has no door collection component, in which case the check
        /// never writes a value.
        /// </summary>
        IDoorCollection doorsOfMainVehicle;
        IDoorCollection[] doorsInTrailers;

        public HutongGames.PlayMaker.FsmBool DoorsOpen;

        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            mainVehicle = vehicleService.MainVehicle.Dynamics;
            doorsOfMainVehicle = mainVehicle.GetInteriorComponent<IDoorCollection>();
            // Trailers without a door collection are dropped, so a set of trailers with no doors
            // gives an empty array rather than null, and the trailer part of the check is simply
            // false.
            doorsInTrailers = vehicleService.Trailers
                .Select(t=>t.Dynamics.GetInteriorComponent<IDoorCollection>())
                .Where(doors => doors != null)
                .ToArray();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetDoors();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetDoors();
        }

        private void DoGetDoors()
        {
            if (doorsOfMainVehicle == null || doorsInTrailers == null)
            {
                return;
            }

            // The main door is checked first. Secondary doors count only when the collection
            // reports more than one door state: two states, with the main door closed and the
            // second door open, gives true. Any true state in any trailer also gives true.
            DoorsOpen.Value =    doorsOfMainVehicle.IsMainDoorOpen()
                              || (doorsOfMainVehicle.DoorsState.Count() > 1? doorsOfMainVehicle.IsSecondaryDoorsOpen(): false)
                              || doorsInTrailers.Any(doors => doors.DoorsState.Any(s => s == true));
        }
    }
}
