/*
 * Helpers shared by the vehicle lights recorder and player. Light flags are stored as float shader
 * properties, read as on when above 0.5 and written as 1 or 0.
 */
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleLightsCommon
    {
        public static Material LoadMaterial(SMKTrafficVehicleGraphicsDescriptor vehicle)
        {
            // Returns the first chassis shared material whose name contains the bodywork
            // material's name, or null if none does.
            return vehicle.ChasisRenderer.sharedMaterials.FirstOrDefault(m => m.name.Contains(vehicle.BodyWorkMaterial.name));
        }

        public static bool GetPropertyStatus(Material material, string property)
        {
            return material.GetFloat(property) > 0.5f;
        }

        public static bool GetPropertyStatus(MaterialPropertyBlock material, string property)
        {
            return material.GetFloat(property) > 0.5f;
        }

        public static void SetPropertyStatus(Material material, string property, bool set)
        {
            material.SetFloat(property, set ? 1 : 0);
        }

        public static void SetPropertyStatus(MaterialPropertyBlock material, string property, bool set)
        {
            material.SetFloat(property, set ? 1 : 0);
        }
    }
}
