/*
 * Records the traffic vehicle's dust particle state whenever it changes. HasToRecord captures
 * emission, start lifetime and active-in-hierarchy into currentStatus and compares it with the
 * last written status, and DoRecord writes currentStatus and keeps it as the new reference.
 */
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleParticlesRecorder : ReplayBaseRecorder
    {
        ReplayTrafficVehicleParticle status;
        ReplayTrafficVehicleParticle currentStatus;
        ParticleSystem particles;

        public override RecorderID ID
        {
            get { return RecorderID.TRAFFICVEHICLE_PARTICLES; }
        }

        protected override void Init()
        {
            particles = GetComponent<SMKTrafficVehicleGraphicsDescriptor>().DustParticleSystem;
            
            status = GetCurrentStatus();
            currentStatus = GetCurrentStatus();
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            // Writes the state captured by the latest HasToRecord call, so that call must come
            // first.
            status = currentStatus;
            status.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentStatus = GetCurrentStatus();
            return !currentStatus.Equals(status);
        }

        ReplayTrafficVehicleParticle GetCurrentStatus()
        {
            return new ReplayTrafficVehicleParticle(particles.emission.enabled, particles.startLifetime, particles.gameObject.activeInHierarchy);
        }

        public override bool ShouldAddRecorder()
        {
            SMKTrafficVehicleGraphicsDescriptor descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            // Recorded only for vehicles whose descriptor has a dust particle system, which Init
            // and GetCurrentStatus read.
            return ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.DustParticleSystem);
        }
    }
}
