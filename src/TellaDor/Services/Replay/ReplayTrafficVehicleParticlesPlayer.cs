/*
 * Replays the dust particle state of a traffic vehicle: emission on or off, start lifetime, and
 * whether the particle object is active.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using System.IO;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleParticlesPlayer : ReplayBasePlayer<ReplayTrafficVehicleParticle>
    {
        ParticleSystem particles;
        ReplayTrafficVehicleParticle lastStatus = new ReplayTrafficVehicleParticle();

        public override void InitPlayer()
        {
            particles = GetComponent<SMKTrafficVehicleGraphicsDescriptor>().DustParticleSystem;
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            ReplayTrafficVehicleParticle data = RecordData.Get(index);
            // Skips frames equal to the last applied one; lastStatus starts as a
            // default-constructed value, so a first frame equal to it is not applied.
            if (lastStatus.Equals(data))
                return;
            lastStatus = data;
            var particlesEmission = particles.emission;
            particlesEmission.enabled = data.EmissionEnabled;
            particles.startLifetime = data.StartLifeTime;
            particles.gameObject.SetActive(data.GoEnabled);
        }
    }
}
