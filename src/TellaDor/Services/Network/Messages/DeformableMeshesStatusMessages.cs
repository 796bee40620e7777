/*
 * Carries one tile's vertex heights between server and client. The zone id, tile index and height
 * count are written as 16-bit integers, followed by one float per height, and read back in the
 * same order.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages {
    public class DeformableMeshesStatusNetMessage : BaseNetMessage {
        public DeformableMeshesStatusNetMessage() { this.Data = new DeformableMeshStatusData(); }
        public DeformableMeshStatusData Data { get; set; }
        public void AddData(int zoneid, int tileindex, Vector3[] vertexarray) {
            this.Data.ZoneId = zoneid;
            this.Data.TileIndex = tileindex;
        }
        public override void Serialize(NetworkWriter writer) {
            try {
                // Ids above 32767 wrap when cast to Int16.
                writer.Write((Int16)this.Data.ZoneId);
                writer.Write((Int16)this.Data.TileIndex);
                // HeightsArray must be set before serializing.
                var size = this.Data.HeightsArray.GetLength(0);
                writer.Write((Int16)size);
                for (int i = 0; i < size; i++) {
                    writer.Write(this.Data.HeightsArray[i]);
                }
            } catch (System.Exception) {
                throw;
            }
        }
        public override void Deserialize(NetworkReader reader) {
            Data.ZoneId = reader.ReadInt16();
            Data.TileIndex = reader.ReadInt16();
            // The count is read as Int16 and then treated as unsigned, so up to 65535 heights
            // survive; a written 40000 reads back as -25536 and becomes 40000 again.
            int size = (UInt16)reader.ReadInt16();
            float[] _heights = new float[size];
            for (int i = 0; i < size; i++) {
                _heights[i] = reader.ReadSingle();
            }
            this.Data.HeightsArray = _heights;
        }
    }
}

/// <summary>
/// A plain record used as the message payload; its fields default to 0 and null.
/// </summary>
public class DeformableMeshStatusData {
    public DeformableMeshStatusData() { }
    public int ZoneId;
    public int TileIndex;
    public float[] HeightsArray;
}
