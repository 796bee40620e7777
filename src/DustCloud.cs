/*
 * Drives a child particle system: Init finds and stops it, and EmitterEnabled then plays or stops
 * it by a visibility flag.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DustCloud : MonoBehaviour
{
    private ParticleSystem _particleSystem;
    private ParticleSystem.EmissionModule _emitter;
    
    public void Init()
    {
        // Must run before EmitterEnabled, which uses this field unchecked.
        _particleSystem = GetComponentInChildren<ParticleSystem>();
        _particleSystem.Stop();
    }

    public void EmitterEnabled(bool isVisible)
    {
        if(isVisible)
            _particleSystem.Play();
        else
            _particleSystem.Stop();
    }
}
