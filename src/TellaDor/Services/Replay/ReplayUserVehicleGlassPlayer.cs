using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Puts the recorded state of the windshield's glass (broken, mud, rain) on its material.
    /// </summary>
    public class ReplayUserVehicleGlassPlayer : ReplayBasePlayer<ReplayMultipleFloatData>
    {
        /// <summary>
        /// The glass material's values that make its state, in the order recorder and player both
        /// use.
        /// </summary>
        public static readonly string[] Properties =
        {
            GlassHelper.BROKEN_GLASS_SHADER_PROPERTY, GlassHelper.MUD_GLASS_SHADER_PROPERTY,
            GlassHelper.STATIC_RAIN_INTENSITY, GlassHelper.RAIN_REFRACTION_INTENSITY
        };

        Material glassMaterial;

        /// <summary>
        /// The glass material of the vehicle's main mesh, as the windshield finds it; null when it
        /// has none.
        /// </summary>
        public static Material GlassMaterial(GameObject go)
        {
            VehicleMeshDescriptor meshDescriptor = go.GetComponent<VehicleMeshDescriptor>();
            if (ObjectUtil.IsNull(meshDescriptor) || ObjectUtil.IsNull(meshDescriptor.mainSkinnedMesh))
                return null;

            return WindshieldManager.GetGlassMaterial(meshDescriptor.mainSkinnedMesh);
        }

        public static ReplayMultipleFloatData State(Material glassMaterial)
        {
            float[] values = new float[Properties.Length];
            for (int i = 0; i < Properties.Length; i++)
            {
                values[i] = glassMaterial.GetFloat(Properties[i]);
            }
            return new ReplayMultipleFloatData(values);
        }

        public override void InitPlayer()
        {
            glassMaterial = GlassMaterial(gameObject);
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        protected override ReplayMultipleFloatData NewData()
        {
            return new ReplayMultipleFloatData(Properties.Length);
        }

        public override void Play(int index)
        {
            ReplayMultipleFloatData data = RecordData.Get(index);
            for (int i = 0; i < Properties.Length; i++)
            {
                glassMaterial.SetFloat(Properties[i], data.Status[i]);
            }
        }
    }
}
