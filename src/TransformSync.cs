using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sends the position and rotation of its object in the world (as Unity's NetworkTransform does: a
/// piece hung on another at the authority stands alone at the other stations) and the local ones of
/// the parts added with AddTransform from the copy with authority, stamped with the sender's time;
/// the other copies keep the states received and move their parts between them as SyncTime, their
/// own clock along the sender's times, advances. A state flagged as a respawn is applied at once. The authority sends on its own
/// at the send rate until StopAutomaticSync, after which its owner calls SendTransforms.
/// </summary>
public class TransformSync : NetAuthorityBehaviour
{
    private struct State
    {
        public float time;
        public Vector3[] positions;
        public Quaternion[] rotations;
    }

    /// <summary>
    /// States kept for the interpolation.
    /// </summary>
    private const int MaxStates = 10;

    private static int kCmdCmdSendTransforms;
    private static int kRpcRpcReceiveTransforms;

    /// <summary>
    /// The synced parts, its own transform first, kept with the object (its copies share them).
    /// </summary>
    [SerializeField] private List<Transform> transforms = new List<Transform>();
    [SerializeField] private List<bool> interpolateRotations = new List<bool>();
    private readonly List<State> states = new List<State>();
    private bool automaticSync = true;

    /// <summary>
    /// Point of the sender's time that the parts of a copy without authority show.
    /// </summary>
    public float SyncTime { get; set; }

    public void AddTransform(Transform t, bool interpolateRotation)
    {
        if (transforms.Count == 0)
        {
            AddOwnTransform();
        }

        if (transforms.Contains(t))
        {
            return;
        }

        transforms.Add(t);
        interpolateRotations.Add(interpolateRotation);
    }

    public void RemoveTransform(Transform t)
    {
        int index = transforms.IndexOf(t);
        if (index <= 0)
        {
            return;
        }

        transforms.RemoveAt(index);
        interpolateRotations.RemoveAt(index);
        states.Clear();
    }

    public void StopAutomaticSync()
    {
        automaticSync = false;
    }

    protected override void NetStart()
    {
        if (transforms.Count == 0)
        {
            AddOwnTransform();
        }
    }

    protected override void NetUpdate()
    {
        if (automaticSync)
        {
            SendTransforms(Time.timeSinceLevelLoad, false);
        }
    }

    /// <summary>
    /// Sends the current state of the parts to the other copies.
    /// </summary>
    public void SendTransforms(float timeStamp, bool respawn)
    {
        var positions = new Vector3[transforms.Count];
        var rotations = new Quaternion[transforms.Count];
        for (int i = 0; i < transforms.Count; i++)
        {
            positions[i] = i == 0 ? transforms[i].position : transforms[i].localPosition;
            rotations[i] = i == 0 ? transforms[i].rotation : transforms[i].localRotation;
        }

        CallCmdSendTransforms(timeStamp, respawn, positions, rotations);
    }

    [Command(channel = NetChannel.TransformChannel)]
    private void CmdSendTransforms(float timeStamp, bool respawn, Vector3[] positions, Quaternion[] rotations)
    {
        CallRpcReceiveTransforms(timeStamp, respawn, positions, rotations);
    }

    [ClientRpc(channel = NetChannel.TransformChannel)]
    private void RpcReceiveTransforms(float timeStamp, bool respawn, Vector3[] positions, Quaternion[] rotations)
    {
        // The sender already shows its own state.
        if (hasAuthority || positions.Length != transforms.Count)
        {
            return;
        }

        var state = new State { time = timeStamp, positions = positions, rotations = rotations };
        if (respawn || states.Count == 0)
        {
            states.Clear();
            SyncTime = timeStamp;
            Apply(state, state, 0);
        }
        else if (timeStamp <= states[states.Count - 1].time)
        {
            return;
        }

        states.Add(state);
        if (states.Count > MaxStates)
        {
            states.RemoveAt(0);
        }
    }

    private void LateUpdate()
    {
        if (hasAuthority || states.Count == 0)
        {
            return;
        }

        SyncTime = Mathf.Clamp(SyncTime + Time.deltaTime, states[0].time, states[states.Count - 1].time);
        int next = states.FindIndex(s => s.time >= SyncTime);
        State to = states[next];
        State from = next > 0 ? states[next - 1] : to;
        float span = to.time - from.time;
        Apply(from, to, span > 0 ? (SyncTime - from.time) / span : 1);
    }

    private void Apply(State from, State to, float t)
    {
        for (int i = 0; i < transforms.Count; i++)
        {
            Vector3 position = Vector3.Lerp(from.positions[i], to.positions[i], t);
            Quaternion rotation = interpolateRotations[i]
                ? Quaternion.Slerp(from.rotations[i], to.rotations[i], t)
                : (t < 1 ? from.rotations[i] : to.rotations[i]);
            if (i == 0)
            {
                transforms[i].SetPositionAndRotation(position, rotation);
            }
            else
            {
                transforms[i].localPosition = position;
                transforms[i].localRotation = rotation;
            }
        }
    }

    private void AddOwnTransform()
    {
        transforms.Add(transform);
        interpolateRotations.Add(true);
    }

    /// <summary>
    /// Objects synced by Unity's NetworkTransform take their parts through it instead.
    /// </summary>
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNull(GetComponent<NetworkTransform>());
    }

    protected override void AddBehaviourToGameObject()
    {
        if (transforms.Count == 0)
        {
            AddOwnTransform();
        }
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 10;
    }

    #region Remote calls

    public void CallCmdSendTransforms(float timeStamp, bool respawn, Vector3[] positions, Quaternion[] rotations)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdSendTransforms(timeStamp, respawn, positions, rotations);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdSendTransforms);
        writer.Write(netId);
        WriteTransforms(writer, timeStamp, respawn, positions, rotations);
        SendCommandInternal(writer, NetChannel.TransformChannel, "CmdSendTransforms");
    }

    public void CallRpcReceiveTransforms(float timeStamp, bool respawn, Vector3[] positions, Quaternion[] rotations)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcReceiveTransforms);
        writer.Write(netId);
        WriteTransforms(writer, timeStamp, respawn, positions, rotations);
        SendRPCInternal(writer, NetChannel.TransformChannel, "RpcReceiveTransforms");
    }

    private static void WriteTransforms(NetworkWriter writer, float timeStamp, bool respawn, Vector3[] positions,
        Quaternion[] rotations)
    {
        writer.Write(timeStamp);
        writer.Write(respawn);
        writer.Write((ushort)positions.Length);
        for (int i = 0; i < positions.Length; i++)
        {
            writer.Write(positions[i]);
            writer.Write(rotations[i]);
        }
    }

    private delegate void TransformsCall(TransformSync sync, float timeStamp, bool respawn, Vector3[] positions,
        Quaternion[] rotations);

    private static CmdDelegate Reader(TransformsCall call)
    {
        return (obj, reader) =>
        {
            float timeStamp = reader.ReadSingle();
            bool respawn = reader.ReadBoolean();
            int count = reader.ReadUInt16();
            var positions = new Vector3[count];
            var rotations = new Quaternion[count];
            for (int i = 0; i < count; i++)
            {
                positions[i] = reader.ReadVector3();
                rotations[i] = reader.ReadQuaternion();
            }
            call((TransformSync)obj, timeStamp, respawn, positions, rotations);
        };
    }

    static TransformSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdSendTransforms = 1492017530;
        RegisterCommandDelegate(typeof(TransformSync), kCmdCmdSendTransforms,
            Reader((sync, time, respawn, positions, rotations) => sync.CmdSendTransforms(time, respawn, positions, rotations)));

        kRpcRpcReceiveTransforms = -1131475716;
        RegisterRpcDelegate(typeof(TransformSync), kRpcRpcReceiveTransforms,
            Reader((sync, time, respawn, positions, rotations) => sync.RpcReceiveTransforms(time, respawn, positions, rotations)));
    }

    #endregion
}
