// Stand-in for the sound engine's Unity API (AkSoundEngine): nothing is heard. Posted events, states,
// switches, game parameter (RTPC) values and aux sends are kept in memory and can be read back. A name
// and its numeric id address the same entry: the id of a name is the 32-bit FNV-1 hash of its lower-case
// UTF-8 bytes (the numeric aux bus ids in the project's audio constants are such hashes). Cleared by
// UnityPlayer.Reset.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class AkSoundEngine
{
    /// <summary>One posted event that was not stopped yet.</summary>
    public sealed class PlayingEvent
    {
        public uint PlayingId;
        public uint EventId;
        public GameObject GameObject;
    }

    private static uint s_LastPlayingId;
    private static readonly Dictionary<uint, PlayingEvent> s_Playing = new Dictionary<uint, PlayingEvent>();
    private static readonly Dictionary<uint, uint> s_States = new Dictionary<uint, uint>();
    private static readonly Dictionary<(GameObject, uint), uint> s_Switches = new Dictionary<(GameObject, uint), uint>();
    private static readonly Dictionary<uint, float> s_GlobalValues = new Dictionary<uint, float>();
    private static readonly Dictionary<(GameObject, uint), float> s_ObjectValues = new Dictionary<(GameObject, uint), float>();
    private static readonly Dictionary<GameObject, AkAuxSendArray.Send[]> s_AuxSends = new Dictionary<GameObject, AkAuxSendArray.Send[]>();

    static AkSoundEngine()
    {
        UnityPlayer.Resetting += () =>
        {
            s_LastPlayingId = 0;
            s_Playing.Clear();
            s_States.Clear();
            s_Switches.Clear();
            s_GlobalValues.Clear();
            s_ObjectValues.Clear();
            s_AuxSends.Clear();
        };
    }

    /// <summary>The id the engine gives a name (0 for none).</summary>
    public static uint GetIDFromString(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return 0;
        }
        uint hash = 2166136261;
        foreach (byte b in Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
        {
            hash *= 16777619;
            hash ^= b;
        }
        return hash;
    }

    /// <summary>Events posted and not stopped yet, by playing id.</summary>
    public static IReadOnlyDictionary<uint, PlayingEvent> Playing => s_Playing;

    /// <summary>Posts an event on a game object; returns a new playing id, or 0 when no event is named (id 0).</summary>
    public static uint PostEvent(uint eventId, GameObject gameObject)
    {
        if (eventId == 0)
        {
            return 0;
        }
        uint playingId = ++s_LastPlayingId;
        s_Playing[playingId] = new PlayingEvent { PlayingId = playingId, EventId = eventId, GameObject = gameObject };
        return playingId;
    }

    public static uint PostEvent(string eventName, GameObject gameObject) => PostEvent(GetIDFromString(eventName), gameObject);

    /// <summary>Stops that one playing instance only.</summary>
    public static void StopPlayingID(uint playingId) => s_Playing.Remove(playingId);

    public static void StopAll() => s_Playing.Clear();

    public static void SetState(uint stateGroup, uint state) => s_States[stateGroup] = state;

    public static void SetState(string stateGroup, string state) => SetState(GetIDFromString(stateGroup), GetIDFromString(state));

    /// <summary>The state set in a group, 0 when none was set.</summary>
    public static uint GetState(uint stateGroup) => s_States.TryGetValue(stateGroup, out uint state) ? state : 0;

    public static void SetSwitch(uint switchGroup, uint switchState, GameObject gameObject) => s_Switches[(gameObject, switchGroup)] = switchState;

    public static void SetSwitch(string switchGroup, string switchState, GameObject gameObject) =>
        SetSwitch(GetIDFromString(switchGroup), GetIDFromString(switchState), gameObject);

    /// <summary>The switch set in a group on a game object, 0 when none was set.</summary>
    public static uint GetSwitch(uint switchGroup, GameObject gameObject) =>
        s_Switches.TryGetValue((gameObject, switchGroup), out uint state) ? state : 0;

    /// <summary>Sets a game parameter for every game object.</summary>
    public static void SetRTPCValue(uint rtpcId, float value) => s_GlobalValues[rtpcId] = value;

    /// <summary>Sets a game parameter on one game object; it takes precedence over the global value there.</summary>
    public static void SetRTPCValue(uint rtpcId, float value, GameObject gameObject) => s_ObjectValues[(gameObject, rtpcId)] = value;

    public static void SetRTPCValue(string rtpcName, float value) => SetRTPCValue(GetIDFromString(rtpcName), value);

    public static void SetRTPCValue(string rtpcName, float value, GameObject gameObject) => SetRTPCValue(GetIDFromString(rtpcName), value, gameObject);

    /// <summary>The game parameter as a game object sees it: its own value, else the global one, else 0
    /// (a null game object reads the global value).</summary>
    public static float GetRTPCValue(uint rtpcId, GameObject gameObject)
    {
        if (!ReferenceEquals(gameObject, null) && s_ObjectValues.TryGetValue((gameObject, rtpcId), out float own))
        {
            return own;
        }
        return s_GlobalValues.TryGetValue(rtpcId, out float global) ? global : 0f;
    }

    /// <summary>Replaces the aux sends of a game object with the first count sends of the array.</summary>
    public static void SetGameObjectAuxSendValues(GameObject gameObject, AkAuxSendArray sends, uint count) =>
        s_AuxSends[gameObject] = sends.Take(count);

    /// <summary>The aux sends of a game object (none when never set).</summary>
    public static IReadOnlyList<AkAuxSendArray.Send> GetAuxSends(GameObject gameObject) =>
        s_AuxSends.TryGetValue(gameObject, out AkAuxSendArray.Send[] sends) ? sends : System.Array.Empty<AkAuxSendArray.Send>();
}
