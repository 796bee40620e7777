/*
 * Stores the traffic service's speed value for the user's lane in maxRoadSpeed, once on enter or
 * every frame.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    public class GetRoadSpeed : FsmStateAction
    {
        private ITrafficService TraficService;

        public FsmFloat maxRoadSpeed;



        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(ITrafficService TraficService)
        {
            this.TraficService = TraficService;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetSpeed();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetSpeed();
        }

        private void DoGetSpeed()
        {
            // Falls back to infinity when the service is missing or not ready, so any speed
            // compared against it stays below the limit.
            maxRoadSpeed.Value = TraficService != null && TraficService.IsServiceReady ? TraficService.GetUserLaneSpeed() : Mathf.Infinity;
        }
    }
}
