/*
 * When the state is entered, packs the info screen's inspector settings (background flag, position
 * vector and statistics data) into a new HUDInfoScreenData and stores it in ScreenDataContainer.
 */
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    [ActionCategory("JALTALOR InfoScreen")]
    [Tooltip("Sets positioning and display screen")]
    public class ContextScreenInformation : ContextFsmStateAction
    {
        #region public properties
        public bool background;
        public FsmObject StatisticsScreenData;
        public Vector3 posX;

        public FsmObject ScreenDataContainer;
        #endregion

        public override void ExecuteContextOperation()
        {
            HUDInfoScreenData screenData = new HUDInfoScreenData();
            screenData.background = background;
            screenData.position = posX;
            // The as cast gives null, not an exception, when the variable is empty or holds
            // another type.
            screenData.statsScreenData = StatisticsScreenData.Value as HUDExcerciseStatisticsScreenData;
            this.ScreenDataContainer.Value = screenData;
            Finish();
        }
    }
}
