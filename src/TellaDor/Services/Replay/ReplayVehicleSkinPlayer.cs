using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Puts the recorded skin on the vehicle when it differs from the one put last.
    /// </summary>
    public class ReplayVehicleSkinPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        VehicleMeshDescriptor descriptor;
        ReplayEnumData lastSkin;

        public override void InitPlayer()
        {
            descriptor = GetComponent<VehicleMeshDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            ReplayEnumData data = RecordData.Get(index);
            if (ObjectUtil.IsNotNull(lastSkin) && lastSkin.Equals(data))
                return;

            lastSkin = data;
            descriptor.SetSkinById((VehicleMeshDescriptor.Skin.Id)data.Value);
        }
    }
}
