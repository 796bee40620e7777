/*
 * Drives a motion platform through the SMKBabel MP functions. Pitch and longitudinal acceleration
 * are each cached after conversion. Every update then resends both values together, with the
 * remaining parameters held at 0.5. StartPlatform initialises Babel, sends command 1 only on
 * success, and reports the result synchronously through the callback.
 */
using UnityEngine;

public class ObrirexBikePlatform : IPlatformService {
    /// <summary>
    /// These fields cache the last converted pitch and acceleration. This lets an update of one
    /// value resend the other unchanged.
    /// </summary>
    private bool isInit = false;
    private float babelPitch = 0.0f;
    private float babelAccLongitudinal = 0.0f;

    public void StartPlatform(System.Action<bool> startedAction) {
        this.isInit = BabelInput.InitBabel();
        if(this.isInit) {
            SMKBabel.MP_sendCommand(1);
        }
        startedAction(isInit);
    }

    public void StopPlatform() {

    }

    public bool IsPlatfomInitialized() {
        return this.isInit;
    }

    public void ToInitialPosition() {

    }

    public void UpdatePitch(float roll, float pitch) {
        // The pitch is negated before conversion. The roll argument is not used.
        this.babelPitch = -1 * pitch;
        this.babelPitch = OutputTo3DofConverter.To3DofPitch(this.babelPitch);
        UpdateDynamicParameters(this.babelPitch, this.babelAccLongitudinal);
    }

    public void UpdateAcceleration(float x, float y, float z) {
        // Only z is kept, rescaled from -1..1 into 0..1. A z of 0 gives 0.5, the same neutral
        // value used for the fixed parameters in UpdateDynamicParameters.
        this.babelAccLongitudinal = MathUtils.Scale(z, -1, 1, 0, 1); // convertir a unidades Babel de 3Dof platforms
        UpdateDynamicParameters(this.babelPitch, this.babelAccLongitudinal);
    }

    public void UpdateAcceleration(Vector3 acceleration) {
        UpdateAcceleration(0, 0, acceleration.z);
    }

    private void UpdateDynamicParameters(float pitch, float acc) {
        SMKBabel.MP_updateDynamicParameters(pitch, 0.5f, acc, 0.5f, 0.5f);
    }

    public Vector3 GetCurrentAcceleration() {
        return Vector3.zero;
    } // Not used in Babel

    public void PlayRumble(RumbleType type, float intensity) {
        SMKBabel.MP_playRumble(0, intensity);
    }

    public void StopRumble() {
        SMKBabel.MP_stopRumble();
    }
}
