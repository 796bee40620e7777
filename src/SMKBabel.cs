/*
 * Declares P/Invoke entry points into the native SMKBABEL_HOSTDRIVER library. They fall into
 * driver lifecycle, named-signal reads, writes and calibration, force-feedback steering wheel
 * settings, and motion-platform commands. Signal names are passed as null-terminated ANSI strings.
 * Unlike SMK3DOF, the platform calls here take no platform id, and nothing in the class tracks
 * whether the driver was started.
 */
using System;
using System.Runtime.InteropServices;

public class SMKBabel
{

    #region Driver Related
    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern int start_SMKBabel();

    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern bool close_SMKBabel();

    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern int getStatus_SMKBabel();

    [DllImport("SMKBABEL_HOSTDRIVER", EntryPoint = "getLastCommError_SMKBabel")]
    private static extern IntPtr getLastCommErrorPtr_SMKBabel();

    public static string getLastCommError_SMKBabel()
    {
        // A zero pointer from the driver becomes null rather than an empty string; the native
        // buffer is only read here, never freed.
        return Marshal.PtrToStringAnsi(getLastCommErrorPtr_SMKBabel());
    }
    #endregion


    #region Generic Commands
    [DllImport("SMKBABEL_HOSTDRIVER", CharSet = CharSet.Ansi)]
    public static extern float getValue_SMKBabel([MarshalAs(UnmanagedType.LPStr)] String signalName);

    /// <summary>
    /// The bool result uses the default four-byte marshaling, zero meaning false.
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER", CharSet = CharSet.Ansi)]
    public static extern bool setValue_SMKBabel([MarshalAs(UnmanagedType.LPStr)] String signalName, float value);

    /// <summary>
    /// No CharSet is given here, but the MarshalAs attribute still sends the name as an ANSI LPStr
    /// like its neighbours.
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern float getAIValueForCalibration_SMKBabel([MarshalAs(UnmanagedType.LPStr)] String signalName);


    /// <summary>
    /// Both overloads bind to the same native export name; only the second passes the two extra
    /// floats a and b.
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER", CharSet = CharSet.Ansi)]
    public static extern int setCalibration_SMKBabel([MarshalAs(UnmanagedType.LPStr)] String signalName);

    [DllImport("SMKBABEL_HOSTDRIVER", CharSet = CharSet.Ansi)]
    public static extern int setCalibration_SMKBabel([MarshalAs(UnmanagedType.LPStr)] String signalName, float a, float b);
    #endregion


    #region FFB Wheel Commands
    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern int FFB_getStatus();

    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void FFB_setStrongness(float strongness);

    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void FFB_setSpeed(float speed);

    /// <summary>
    /// Activation, lock and started flags are passed as ints rather than bools.
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void FFB_setActive(int activated);

    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void FFB_setLock(int locked);

    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void FFB_setVehicleStarted(int started);

    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void FFB_updateWheelParameters(float st_wheel_left_airpressure, float st_wheel_right_airpressure, float st_wheel_type);

    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void FFB_updateRoadParameters(float st_road_friction, float st_road_rugosity);

    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void FFB_updateDynamicParameters(float st_vehicle_speed, float st_wheel_left_lateralforce,
        float st_wheel_left_shock, float st_wheel_right_lateralforce, float st_wheel_right_shock);
    #endregion


    #region 3DOF

    // Commands a Platform action
    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern int MP_sendCommand(int command);

    // Updates platform absolute positions
    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void MP_updateDynamicParameters(float frontal, float lateral, float x_acc, float y_acc, float z_acc);

    //Updates parameters that define platform's movements, you can set the type of optimization and motion settled
    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void MP_updateMotionParameters(int optimizationType, int motionType, float speed, float acc, float frontalPar, float lateralPar);

    // Plays the specified rumble number with a certain intensity
    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void MP_playRumble(int rumbleNumber, float intensity);

    // Updates a platform parameter
    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void MP_updateLiveParameter(int index, float value);

    // Stops rumble reproduction
    [DllImport("SMKBABEL_HOSTDRIVER")]
    public static extern void MP_stopRumble();
    #endregion

}
