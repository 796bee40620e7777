/*
 * Scene service that exposes the motor, cabin and wheel audio mixers, registers audio descriptors
 * and assigns audio for each category.
 */
using UnityEngine.Audio;


namespace TellaDor.Services
{
    public interface IVehicleAudioService : ISceneService
    {

        AudioMixer GetMotorMixer();
        AudioMixer GetCabinMixer();
        AudioMixer GetWheelsMixer();

        //Add new audio descriptor type
        void AddAudioDescriptor(AudioDescriptor AudioDescriptor);

        void SetMotorAudio(MotorAudio motoraudio);
        void SetCabinAudio(CabinAudio cabinaudio);
        void SetWheelAudio(WheelAudio cabinaudio);

    }
}
