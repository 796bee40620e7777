/*
 * Camera streaming panel: an info Text, an info GameObject and the PlayVLC component reference.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_CamStreaming : AbstractHComponentDescriptor {

        public Text infoText;
        public GameObject infoGO;
        public PlayVLC PlayVlc;
	}
}
