/*
 * Serializes three sync structures for UNet. Each _Write method emits fields in a fixed order
 * through NetworkWriter, and each _Read method rebuilds the struct by reading that same order from
 * NetworkReader. Bool arrays travel as a UInt16 count followed by that many booleans; a family of
 * same-bodied writers emits them and one shared reader reads them. The methods share no state, so
 * a reader and writer stay compatible only while their field orders and types match exactly.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
namespace Unity
{
    [StructLayout (LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class GeneratedNetworkCode
    {
        /// <summary>
        /// Every member is static, so the constructor does no work.
        /// </summary>
        public GeneratedNetworkCode ()
        {

        }
        
        /// <summary>
        /// Reads a traffic light snapshot as five floats and then one bool: position, brake, left
        /// blinker, right blinker, emergency, then spotlight.
        /// </summary>
        public static TrafficVehicleLightSync.SyncTrafficVehicleLights _ReadSyncTrafficVehicleLights_TrafficVehicleLightSync (NetworkReader reader)
        {
            // Object initializers run left to right, so this order is the wire order, and
            // reordering the assignments would shift every later field. The casts change nothing,
            // because ReadSingle and ReadBoolean already return float and bool.
            return new TrafficVehicleLightSync.SyncTrafficVehicleLights { PositionLights = (float)reader.ReadSingle (), BrakeLights = (float)reader.ReadSingle (), LeftBlinkerLights = (float)reader.ReadSingle (), RightBlinkerLights = (float)reader.ReadSingle (), EmergencyLights = (float)reader.ReadSingle (), spotLightStatus = (bool)reader.ReadBoolean () };
        }
        
        /// <summary>
        /// Mirrors the reader above. The six writes must keep the same order and types, or the peer
        /// will read a float where a bool was written.
        /// </summary>
        public static void _WriteSyncTrafficVehicleLights_TrafficVehicleLightSync (NetworkWriter writer, TrafficVehicleLightSync.SyncTrafficVehicleLights value)
        {
            writer.Write (value.PositionLights);
            writer.Write (value.BrakeLights);
            writer.Write (value.LeftBlinkerLights);
            writer.Write (value.RightBlinkerLights);
            writer.Write (value.EmergencyLights);
            writer.Write (value.spotLightStatus);
        }
        
        /// <summary>
        /// On the wire, glass state is glassValue followed by mudValue, both floats.
        /// </summary>
        public static VehicleGlassSync.SyncGlass _ReadSyncGlass_VehicleGlassSync (NetworkReader reader)
        {
            return new VehicleGlassSync.SyncGlass { glassValue = (float)reader.ReadSingle (), mudValue = (float)reader.ReadSingle () };
        }
        
        /// <summary>
        /// Writes glassValue before mudValue to match _ReadSyncGlass_VehicleGlassSync.
        /// </summary>
        public static void _WriteSyncGlass_VehicleGlassSync (NetworkWriter writer, VehicleGlassSync.SyncGlass value)
        {
            writer.Write (value.glassValue);
            writer.Write (value.mudValue);
        }
        
        /// <summary>
        /// Decodes an array written by any _WriteArrayBoolean_None helper: a UInt16 count, then
        /// that many booleans.
        /// </summary>
        public static bool[] _ReadArrayBoolean_None (NetworkReader reader)
        {
            // The count is unsigned 16-bit, so one array can carry at most 65535 elements.
            int num = reader.ReadUInt16 ();
            // A zero count yields an empty array, never null, so a null array on the writing side
            // arrives here as bool[0].
            if (num == 0) {
                return new bool[0];
            }
            // Example: count 3 followed by true, false, true yields {true, false, true} and leaves
            // the reader positioned for the next field.
            bool[] array = new bool[num];
            for (int i = 0; i < num; i++) {
                array [i] = reader.ReadBoolean ();
            }
            return array;
        }
        
        /// <summary>
        /// Reads the network id first, then eleven bool arrays in the order
        /// _WriteSyncLights_VehicleLightsSync writes them.
        /// </summary>
        public static VehicleLightsSync.SyncLights _ReadSyncLights_VehicleLightsSync (NetworkReader reader)
        {
            // Each array has its own length prefix, so arrays of different lengths can follow one
            // another; the only way to find each boundary is the count before it.
            return new VehicleLightsSync.SyncLights { instanceId = reader.ReadNetworkId (), PositionLights = (bool[])_ReadArrayBoolean_None (reader), BeamLights = (bool[])_ReadArrayBoolean_None (reader), FullBeamLights = (bool[])_ReadArrayBoolean_None (reader), RearFogLights = (bool[])_ReadArrayBoolean_None (reader), FrontFogLights = (bool[])_ReadArrayBoolean_None (reader), LeftBlinkerLights = (bool[])_ReadArrayBoolean_None (reader), RightBlinkerLights = (bool[])_ReadArrayBoolean_None (reader), RearGearLights = (bool[])_ReadArrayBoolean_None (reader), BrakeLights = (bool[])_ReadArrayBoolean_None (reader), RearEmergencyLights = (bool[])_ReadArrayBoolean_None (reader), RotatingLights = (bool[])_ReadArrayBoolean_None (reader)};
        }
        
        /// <summary>
        /// Writes a UInt16 length prefix and then each element, the layout _ReadArrayBoolean_None
        /// expects.
        /// </summary>
        public static void _WriteArrayBoolean_None (NetworkWriter writer, bool[] value)
        {
            // Null is written as a zero count, the same bytes as an empty array, so the reader
            // can't tell them apart.
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                // The length is narrowed to UInt16, so arrays are expected to hold no more than
                // 65535 elements.
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                // Example: {false, true} writes count 2, then false, then true.
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same layout as _WriteArrayBoolean_None; used for BeamLights.
        /// </summary>
        public static void _WriteArrayBoolean_None1 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same layout as _WriteArrayBoolean_None; used for FullBeamLights.
        /// </summary>
        public static void _WriteArrayBoolean_None2 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same layout as _WriteArrayBoolean_None; used for RearFogLights.
        /// </summary>
        public static void _WriteArrayBoolean_None3 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same layout as _WriteArrayBoolean_None; used for FrontFogLights.
        /// </summary>
        public static void _WriteArrayBoolean_None4 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same layout as _WriteArrayBoolean_None; used for LeftBlinkerLights.
        /// </summary>
        public static void _WriteArrayBoolean_None5 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same layout as _WriteArrayBoolean_None; used for RightBlinkerLights.
        /// </summary>
        public static void _WriteArrayBoolean_None6 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same layout as _WriteArrayBoolean_None; used for RearGearLights.
        /// </summary>
        public static void _WriteArrayBoolean_None7 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same layout as _WriteArrayBoolean_None; used for BrakeLights.
        /// </summary>
        public static void _WriteArrayBoolean_None8 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same layout as _WriteArrayBoolean_None; used for RearEmergencyLights.
        /// </summary>
        public static void _WriteArrayBoolean_None9 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same layout as _WriteArrayBoolean_None; used for RotatingLights.
        /// </summary>
        public static void _WriteArrayBoolean_None10 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Writes the id and then the eleven light arrays in the order
        /// _ReadSyncLights_VehicleLightsSync reads them. Each array has its own helper, but all of
        /// them share one layout.
        /// </summary>
        public static void _WriteSyncLights_VehicleLightsSync (NetworkWriter writer, VehicleLightsSync.SyncLights value)
        {
            // The id must come first, because the reader calls ReadNetworkId before reading any
            // array.
            writer.Write (value.instanceId);
            _WriteArrayBoolean_None (writer, value.PositionLights);
            _WriteArrayBoolean_None1 (writer, value.BeamLights);
            _WriteArrayBoolean_None2 (writer, value.FullBeamLights);
            _WriteArrayBoolean_None3 (writer, value.RearFogLights);
            _WriteArrayBoolean_None4 (writer, value.FrontFogLights);
            _WriteArrayBoolean_None5 (writer, value.LeftBlinkerLights);
            _WriteArrayBoolean_None6 (writer, value.RightBlinkerLights);
            _WriteArrayBoolean_None7 (writer, value.RearGearLights);
            _WriteArrayBoolean_None8 (writer, value.BrakeLights);
            _WriteArrayBoolean_None9 (writer, value.RearEmergencyLights);
            _WriteArrayBoolean_None10 (writer, value.RotatingLights);
        }
        
        /// <summary>
        /// Same count-then-elements layout as _WriteArrayBoolean_None.
        /// </summary>
        public static void _WriteArrayBoolean_None11 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
        
        /// <summary>
        /// Same count-then-elements layout as _WriteArrayBoolean_None.
        /// </summary>
        public static void _WriteArrayBoolean_None12 (NetworkWriter writer, bool[] value)
        {
            if (value == null) {
                writer.Write ((UInt16)0);
            } else {
                UInt16 num = (UInt16)value.Length;
                writer.Write (num);
                UInt16 num2 = 0;
                while ((int)num2 < value.Length) {
                    writer.Write (value [num2]);
                    num2++;
                }
            }
        }
    }
}
