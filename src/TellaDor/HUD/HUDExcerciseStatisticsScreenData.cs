/*
 * A stats dictionary that Unity won't serialize, so code must fill it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TellaDor.HUD{
    public class HUDExcerciseStatisticsScreenData : ScriptableObject {

        public Dictionary<string, string> Stats;
    }
}
