/*
 * Records the traffic vehicle's lights: four flags read from float properties of the chassis
 * renderer's property block, plus the dip light object's active state. HasToRecord compares the
 * live values with the last written status, and DoRecord reads them again, writes them and keeps
 * them as the new reference. The default data is the flag count the player uses as its frame
 * length.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleLightsRecorder : ReplayBaseRecorder
    {
        SMKTrafficVehicleGraphicsDescriptor descriptor;
        ReplayMultipleBoolData currentStatus;
        MaterialPropertyBlock materialPropertyBlock;
        /// <summary>
        /// Reused buffer for the five flags; the capacity alone gives it no elements.
        /// </summary>
        List<bool> tempData = new List<bool>(5);

        public override RecorderID ID
        {
            get { return RecorderID.TRAFFICVEHICLE_LIGHTS; }
        }

        protected override void Init()
        {
            descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            // Fills five entries so the index assignments in GetCurrentStatus have slots to write;
            // List indexers throw past Count.
            for (int i = 0; i < 5; i++)
                tempData.Add(false);
            materialPropertyBlock = new MaterialPropertyBlock();
            currentStatus = GetCurrentStatus();
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)currentStatus.Status.Count);
        }

        protected override void DoRecord()
        {
            currentStatus = GetCurrentStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return AnyLightHasChanged();
        }

        bool AnyLightHasChanged()
        {
            descriptor.ChasisRenderer.GetPropertyBlock(materialPropertyBlock);
            // Short-circuits on the first flag that differs. Example: brakes going from 0 to 1
            // make index 1 differ and record a frame.
            return  currentStatus.Status[0] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_PositionDips") ||
                    currentStatus.Status[1] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Brakes") ||
                    currentStatus.Status[2] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_LBlinker") ||
                    currentStatus.Status[3] != ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_RBlinker") ||
                    currentStatus.Status[4] != descriptor.DipLight.gameObject.activeSelf;
        }

        ReplayMultipleBoolData GetCurrentStatus()
        {
            descriptor.ChasisRenderer.GetPropertyBlock(materialPropertyBlock);
            tempData[0] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_PositionDips");
            tempData[1] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_Brakes");
            tempData[2] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_LBlinker");
            tempData[3] = ReplayTrafficVehicleLightsCommon.GetPropertyStatus(materialPropertyBlock, "_RBlinker");
            tempData[4] = descriptor.DipLight.gameObject.activeSelf;
            return new ReplayMultipleBoolData(tempData);
        }

        public override bool ShouldAddRecorder()
        {
            SMKTrafficVehicleGraphicsDescriptor descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            // Requires a dip light, because flag 4 reads its active state.
            return ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.DipLight);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // Sets this recorder's Rate over the base default.
            Rate = 10;
        }
    }
}
