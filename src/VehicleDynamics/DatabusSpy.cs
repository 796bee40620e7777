/*
 * Each vehicle update either reads the value on the vehicle data bus at channel and id into read,
 * or writes the write field to that slot, depending on mode.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class DatabusSpy : VehiclePhysics.VehicleBehaviour
    {
        public enum Mode
        {
            Read,
            Write,
        }

        [Range(0, 2)]
        public int channel;
        public int id;
        public int write = 0;
        public int read = 0;
        public Mode mode = Mode.Read;


        public override void UpdateVehicle()
        {
            if (mode == Mode.Read)
            {
                read = vehicle.data.Get(channel, id);
                // The field not used in the current mode is set to -1; in the inspector, channel
                // is limited to 0 through 2.
                write = -1;
            }
            else
            {
                vehicle.data.Set(channel, id, write);
                read = -1;
            }
        }
    }
}
