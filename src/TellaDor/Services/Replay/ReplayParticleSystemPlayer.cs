using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Applies the recorded particle state when the entry differs from the last one applied, so
    /// the particle system is not restarted every frame.
    /// </summary>
    public class ReplayParticleSystemPlayer : ReplayBasePlayer<ReplayParticleSystemData>
    {
        ParticleSystem particles;
        ReplayParticleSystemData lastStatus;

        public override void InitPlayer()
        {
            particles = GetComponent<ParticleSystem>();
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            ReplayParticleSystemData data = RecordData.Get(index);
            if (ObjectUtil.IsNotNull(lastStatus) && lastStatus.Equals(data) && lastStatus.GoEnabled == data.GoEnabled)
                return;
            lastStatus = data;

            var emission = particles.emission;
            emission.enabled = data.EmissionEnabled;
            particles.startLifetime = data.StartLifeTime;
            particles.gameObject.SetActive(data.GoEnabled);

            if (data.IsEmitting)
                particles.Play();
            else
                particles.Stop();
        }
    }
}
