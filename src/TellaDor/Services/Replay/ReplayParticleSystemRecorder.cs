using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the object's particle system (start lifetime, emission, active object, playing)
    /// when it changes.
    /// </summary>
    public class ReplayParticleSystemRecorder : ReplayBaseRecorder
    {
        ParticleSystem particles;
        ReplayParticleSystemData status;
        ReplayParticleSystemData currentStatus;

        public override RecorderID ID
        {
            get { return RecorderID.PARTICLE_SYSTEM; }
        }

        /// <summary>
        /// The first check records the starting state, as nothing was written before it.
        /// </summary>
        protected override void Init()
        {
            particles = GetComponent<ParticleSystem>();
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            status = currentStatus;
            status.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentStatus = GetCurrentStatus();
            return ObjectUtil.IsNull(status) || !currentStatus.Equals(status);
        }

        ReplayParticleSystemData GetCurrentStatus()
        {
            return new ReplayParticleSystemData(particles.emission.enabled, particles.startLifetime, particles.gameObject.activeSelf, particles.isPlaying);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ParticleSystem>());
        }
    }
}
