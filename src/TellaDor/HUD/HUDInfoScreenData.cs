/*
 * Info screen settings: a background flag, a position and a linked statistics data asset.
 */
using UnityEngine;

namespace TellaDor.HUD{
    public class HUDInfoScreenData : ScriptableObject {

        public bool background;
        public Vector3 position;

        public HUDExcerciseStatisticsScreenData statsScreenData;
    }
}
