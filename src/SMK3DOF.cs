/*
 * Declares P/Invoke entry points into the native SMK3DOF_HOSTDRIVER library for a motion platform.
 * They cover starting and closing the driver, sending commands and motion parameters, streaming
 * pitch and acceleration values, driving rumble, and reading back per-platform state. Every member
 * is static and calls straight into native code. A missing library or entry point therefore shows
 * up as an exception at the first call, which SMK3DOFHandler catches.
 */
using System.Runtime.InteropServices;

public class SMK3DOF
{
    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern int start_SMK3DOF();

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern void sendCommand_SMK3DOF(int command, int platformId);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern void updateMotionParameters_SMK3DOF(int optimizationType, int motionType, float speed, float acc, int platformId);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern void updateMotion_SMK3DOF(float frontal_pitch, float lateral_pitch, float lineal_acc_x, float lineal_acc_y, float lineal_acc_z);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern void updateRumble_SMK3DOF(int rumbleMode, float freq, float intensity);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern void playRumble_SMK3DOF(int rumbleNumber, float intensity);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern void stopRumble_SMK3DOF();

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern float getBaseSpeed_SMK3DOF(int platform);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern float getBaseAccelerationCurve_SMK3DOF(int platform);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern float getAxisPosition_SMK3DOF(int axis, int platform);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern int getMotionType_SMK3DOF(int platform);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern float getRumbleFreq_SMK3DOF(int platform);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern float getRumbleIntensity_SMK3DOF(int platform);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern int getRumbleMode_SMK3DOF(int platform);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern int getStatus_SMK3DOF(int platform);

    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern int getOptimizationType_SMK3DOF(int platform);

    /// <summary>
    /// The native result uses the default bool marshaling, a four-byte value where zero means
    /// false.
    /// </summary>
    [DllImport("SMK3DOF_HOSTDRIVER")]
    public static extern bool close_SMK3DOF();

    /// <summary>
    /// The returned native string stays the driver's: it is copied into a managed string and not
    /// freed.
    /// </summary>
    [DllImport("SMK3DOF_HOSTDRIVER", EntryPoint = "getLastCommError_SMK3DOF")]
    private static extern System.IntPtr getLastCommErrorPtr_SMK3DOF();

    /// <summary>
    /// Marshal.PtrToStringAnsi reads the bytes up to the first null terminator as ANSI text; a zero
    /// pointer gives null, not an empty string.
    /// </summary>
    public static string getLastCommError_SMK3DOF()
    {
        return Marshal.PtrToStringAnsi(getLastCommErrorPtr_SMK3DOF());
    }
}
