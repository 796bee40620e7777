using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Base of the sync behaviours. AddBehaviour puts one on an object that has what it syncs and
/// configures it. Once the object is spawned (Start, which the network start steps call again after
/// spawning the scene's objects), the copy with authority runs NetUpdate sendRate times a second,
/// typically sending its state to the other copies.
/// </summary>
public abstract class NetAuthorityBehaviour : NetworkBehaviour
{
    /// <summary>
    /// NetUpdate calls per second on the copy with authority.
    /// </summary>
    public float sendRate = 1;

    private bool started;
    private float nextNetUpdate;

    /// <summary>
    /// Adds a T to the object when it should have one; null when it should not.
    /// </summary>
    public static T AddBehaviour<T>(GameObject go) where T : NetAuthorityBehaviour
    {
        T behaviour = go.AddComponent<T>();
        if (!behaviour.ShouldAddBehaviour())
        {
            DestroyImmediate(behaviour, true);
            return null;
        }

        behaviour.AddBehaviourToGameObject();
        behaviour.DefaultConfiguration();
        return behaviour;
    }

    /// <summary>
    /// Starts the behaviour once its object is spawned; later calls do nothing.
    /// </summary>
    public void Start()
    {
        if (started || netId.IsEmpty())
        {
            return;
        }

        started = true;
        NetStart();
    }

    private void Update()
    {
        if (!started || !hasAuthority || sendRate <= 0 || Time.time < nextNetUpdate)
        {
            return;
        }

        nextNetUpdate = Time.time + 1f / sendRate;
        NetUpdate();
    }

    protected virtual void NetStart()
    {
    }

    protected virtual void NetUpdate()
    {
    }

    /// <summary>
    /// Whether the object has what this behaviour syncs.
    /// </summary>
    protected abstract bool ShouldAddBehaviour();

    /// <summary>
    /// Takes what it syncs from the object.
    /// </summary>
    protected abstract void AddBehaviourToGameObject();

    /// <summary>
    /// Sets the send rate and the rest of its defaults.
    /// </summary>
    protected abstract void DefaultConfiguration();
}
