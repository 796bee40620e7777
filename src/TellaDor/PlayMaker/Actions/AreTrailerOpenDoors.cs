/*
 * Mirrors the BreakDoor data-bus value into the DoorsOpen FSM bool by subscribing to its changes
 * instead of polling. The subscription is made on enter, or as soon as the bus reports ready if it
 * was not ready at injection, and it is removed on exit. The registered flag keeps these paths
 * from subscribing twice. OnEnter never calls Finish, so the action keeps listening while its
 * state is active, and everyFrame is not read.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;


namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Check if truck-bus-minibus doors are open ir not")]
    public class AreTrailerOpenDoors : HutongGames.PlayMaker.FsmStateAction
    {
        public HutongGames.PlayMaker.FsmBool DoorsOpen;

        IDataBusService databus;

        /// <summary>
        /// True while IsBreakDoor is subscribed; it is reset on exit so that the next enter
        /// subscribes again.
        /// </summary>
        private bool registered = false;

        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IDataBusService dataBusService)
        {
            databus = dataBusService;
            if (!databus.IsServiceReady)
            {
                databus.OnServiceReady += OnServiceReady;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();

            RegisterChangedValue();
        }

        private void IsBreakDoor(DataBusObject data)
        {
            // Non-bool payloads are ignored, leaving DoorsOpen as it was.
            if (data.Value is bool)
            {
                DoorsOpen.Value = (bool)data.Value;
            }
        }

        /// <summary>Used to unregister from databus.</summary>
        /// <remarks>Called by FSM on exit.</remarks>
        public override void OnExit()
        {
            base.OnExit();
            if (registered)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.BreakDoor, IsBreakDoor);
                registered = false;
            }
        }

        private void OnServiceReady(IService service)
        {
            RegisterChangedValue();
        }

        private void RegisterChangedValue()
        {
            // A call made before the bus is ready does nothing, and a second call while already
            // subscribed adds no duplicate handler.
            if (databus.IsServiceReady && !registered)
            {
                registered = true;
                databus.SubscribeOnChangeValue(DataBusKey.BreakDoor, IsBreakDoor);
            }
        }
    }
}
