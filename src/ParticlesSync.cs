using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors whether a particle system emits and plays from the authority to the other clients.
/// </summary>
public class ParticlesSync : NetAuthorityBehaviour
{
    public ParticleSystem particles;

    protected override void NetUpdate()
    {
        CmdBroadcastParticles(particles.emission.enabled, particles.isPlaying);
    }

    [Command(channel = 5)]
    private void CmdBroadcastParticles(bool emitting, bool playing)
    {
        RpcSetParticles(emitting, playing);
    }

    [ClientRpc(channel = 5)]
    private void RpcSetParticles(bool emitting, bool playing)
    {
        if (hasAuthority)
        {
            return;
        }

        var emission = particles.emission;
        emission.enabled = emitting;
        // Playing again would restart the system, so only a change is applied.
        if (playing && !particles.isPlaying)
        {
            particles.Play();
        }
        else if (!playing && particles.isPlaying)
        {
            particles.Stop();
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<ParticleSystem>());
    }

    protected override void AddBehaviourToGameObject()
    {
        particles = GetComponent<ParticleSystem>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
