/*
 * Free practice menu references: a vertical grid, accept and cancel selectables, and a string
 * array of parameter ids that may be empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_FreePracticeMenu : AbstractHComponentDescriptor {
        
        public VerticalLayoutGroup GridGameObject;
        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
		public Selectable AcceptButton;
        public Selectable CancelButton;
		public string[] ListenParametersIDs;
	}
}
