/*
 * Copies the clutch pedal value from the data bus into the ClutchLevel FSM float, once on enter or
 * every frame when everyFrame is set.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;


namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Gets clutch pression level and store it in a Float Variable")]
    public class GetClutchLevel : HutongGames.PlayMaker.FsmStateAction
    {
        private IDataBusService busService;

        public HutongGames.PlayMaker.FsmFloat ClutchLevel;

        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;


        [Inject]
        public void PostInject(IDataBusService busService)
        {
            this.busService = busService;
        }

        public override void OnEnter()
        {


            DoGetClutchLevel();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetClutchLevel();
        }

        private void DoGetClutchLevel()
        {
            // While the bus is missing or not ready the read is skipped, and ClutchLevel keeps its
            // last value.
            if (ObjectUtil.IsNotNull(busService) && busService.IsServiceReady)
            {
                // Reads the ClutchPedal key as a float and passes the value through unscaled.
                ClutchLevel.Value = busService.Read<float>(DataBusKey.ClutchPedal);
            }
        }
    }
}
