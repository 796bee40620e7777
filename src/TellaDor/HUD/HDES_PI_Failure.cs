/*
 * Twenty-three failure selectables: restoreButton first, then one per named failure, such as
 * suspension, fuel, overheating, brake, lights, glass break, the rearviews, gear, motor and the
 * hydraulic system.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_Failure : AbstractHComponentDescriptor {

        public Selectable restoreButton;
        public Selectable misalignmentWheelButton;
        public Selectable prickButton;
        public Selectable suspensionButton;
        public Selectable fuelButton;
        public Selectable overheatingButton;
        public Selectable brakeButton;
        public Selectable lightsButton;
        public Selectable glassBreakButton;
        public Selectable leftRearviewButton;
        public Selectable rightRearviewButton;
        public Selectable gearButton;
        public Selectable motorButton;
        public Selectable directionButton;
        /// <summary>
        /// fifthWheel and chargeDoor carry no suffix and the later fields end in Selectable, but
        /// every field here is a Selectable.
        /// </summary>
        public Selectable fifthWheel;
        public Selectable chargeDoor;
        public Selectable mudGlassSelectable;
        public Selectable AbsSelectable;
        public Selectable AsrSelectable;
        public Selectable EspSelectable;
        public Selectable FrontBrakeSelectable;
        public Selectable BackBrakeSelectable;
        public Selectable HydraulicSystemSelectable;

    }
}
