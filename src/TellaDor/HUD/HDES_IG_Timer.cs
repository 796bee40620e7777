/*
 * Four Text fields, one per digit: tens and units of minutes, then tens and units of seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
	public class HDES_IG_Timer : AbstractHComponentDescriptor {

        [SerializeField]
        public Text tenMinute;
        [SerializeField]
        public Text unitMinute;

        [SerializeField]
        public Text tenSecond;
        [SerializeField]
        public Text unitSecond;

    }
}
