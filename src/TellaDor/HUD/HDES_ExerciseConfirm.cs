/*
 * Confirm screen references: grids for scenery and vehicle parameters, accept and cancel buttons
 * held as GameObjects rather than Selectables, and one image each.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_ExerciseConfirm : AbstractHComponentDescriptor {

        public VerticalLayoutGroup gridScenaryParameters;
        public VerticalLayoutGroup gridVehicleParameters;

        public GameObject acceptButton;
        public GameObject cancelButton;

        public Image scenaryImage;
        public Image vehicleImage;

    }
}
