// Stand-in for the sound engine's AkAuxSendArray: a list of aux bus sends (bus id, send level) handed to
// AkSoundEngine.SetGameObjectAuxSendValues.
using System;
using System.Collections.Generic;

public class AkAuxSendArray
{
    /// <summary>One send: the aux bus and its level.</summary>
    public struct Send
    {
        public uint AuxBusId;
        public float Value;
    }

    private readonly List<Send> m_Sends = new List<Send>();

    public void Add(uint auxBusId, float value) => m_Sends.Add(new Send { AuxBusId = auxBusId, Value = value });

    internal Send[] Take(uint count) => m_Sends.GetRange(0, (int)Math.Min(count, (uint)m_Sends.Count)).ToArray();
}
