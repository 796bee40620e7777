/*
 * Drives a Unity WindZone from a WindModifier. Initialize finds the zone. Apply selects a Sets
 * entry by the modifier's IntensityContext, sets windMain to that entry's intensity, rotates the
 * zone to the entry's default direction, and returns the entry's needed modifiers. Revert sets
 * windMain back to 0 and leaves the rotation as it is.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
    public class WindManager : ModifiersManager
    {
        private WindZone _windZone;
        /// <summary>
        /// Entry chosen by the last ChooseIntensity call. ChooseRotationWind and the return value
        /// of Apply both read it, so ChooseIntensity must run first.
        /// </summary>
        private WindModifier.Sets _set;       

        public WindManager()
        {
        }

        public override void Initialize()
        {
            _modifierManagerType = TModifiers.WIND;
            // Must run before Apply or Revert, which use _windZone without checking it.
            _windZone = _envComponents.WindZone.GetComponent<WindZone>();
        }

        public override List<ModifierEnvironment> Apply(IModifierEnvironment modifierEnvironment)
        {         
            var windEnvironment = (WindModifier)modifierEnvironment;

            _windZone.windMain = ChooseIntensity(windEnvironment);
            Vector3 rotation = ChooseRotationWind(windEnvironment);
            _windZone.transform.rotation = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
            
            logger.Log(logTag, "El viento se ha activado: " + modifierEnvironment.ConfigurationId);

            return _set.ModifiersNeeded;
        }

        private float ChooseIntensity(WindModifier windEnvironment)
        {
            int position = (int)windEnvironment.IntensityContext;
            _set = windEnvironment.SetsModifier[position];
            return _set.IntensityWind;
        }

        private Vector3 ChooseRotationWind(WindModifier windEnvironment)
        {
            // DefaultDirection cast to int indexes DirectionWind, so a value of 1 picks
            // DirectionWind[1]. Apply then uses its x, y and z as Euler angles in degrees.
            int positionRotation = (int)_set.DefaultDirection;
            return _set.DirectionWind[positionRotation];
        }

        public override void Revert()
        {
            _windZone.windMain = 0.0f;
        }
    }
}
