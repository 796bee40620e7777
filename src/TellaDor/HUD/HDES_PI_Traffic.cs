/*
 * Traffic event selectables: restore, accident, damaged and emergency vehicle, then pedestrian,
 * pig, dog, bike, cow and horse. All ten are independent fields, and the grouping exists only in
 * the comments below.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_Traffic : AbstractHComponentDescriptor {

        // General Traffic
        public Selectable RestoreSelectable;
        public Selectable AccidentSelectable;
        public Selectable DamagedVehicleSelectable;
        public Selectable EmergencyVehicleSelectable;

        // Pedestrians
        public Selectable PedestrianSelectable;
        public Selectable PigSelectable;
        public Selectable DogSelectable;
        public Selectable BikeSelectable;
        public Selectable CowSelectable;
        public Selectable HorseSelectable;
    }
}
