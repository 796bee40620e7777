/*
 * Two Image bar arrays, one for infractions and one for errors, each paired with a Text counter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
	public class HDES_IG_InfractionsBar : AbstractHComponentDescriptor{


		public Image[] infractionBars;
		public Text counterInfraction;

		public Image[] errorBars;
		public Text counterError;




    }
}
