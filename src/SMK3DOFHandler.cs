/*
 * Guards every SMK3DOF driver call behind one static isActive flag shared by all methods. Nothing
 * reaches the native library until Start3DOF has seen a positive start result, and nothing does
 * after Close3DOF. Each call is wrapped in try/catch and exceptions are discarded, so commands
 * then do nothing and getters return zero, which a caller cannot tell apart from a real zero
 * reading. Int results such as motion type, rumble mode and status are widened to float, except
 * the optimization type.
 */
using System;
using TellaDor.Log;
using UnityEngine;

public class SMK3DOFHandler
{
    /// <summary>
    /// Set by Start3DOF and cleared by Close3DOF; being static, all callers in the process share
    /// one driver session.
    /// </summary>
    static bool isActive = false;
    static IExtendedLogger logger = LogManager.Instance.GetLogger();
    static string logBatch = string.Empty;

    public static bool IsActive { get { return isActive; } }

    public static int Start3DOF()
    {
        var platformStarted = 1;
        // A second start while active skips the driver and reports 1, not the value the first
        // start returned.
        if (isActive)
            return platformStarted;
        try
        {
            // isActive is set only when the driver does not throw and returns a positive value.
            // The caller has to check the return value.
            platformStarted = SMK3DOF.start_SMK3DOF();
            // If the driver returns 0 or less, the flag stays false and that value is passed back;
            // a return of 2 marks the platform active and returns 2.
            isActive = platformStarted > 0;
        }
        catch (System.Exception e)
        {
            // Reached for example when the native library cannot be loaded; the start is then
            // reported as 0.
            platformStarted = 0;
            isActive = false;
        }
        return platformStarted;
    }


    public static void SendCommand3DOF(int command, int platformId)
    {
        // Commands sent before a successful start are dropped without any notice to the caller.
        if (!isActive)
            return;
        try
        {
            SMK3DOF.sendCommand_SMK3DOF(command, platformId);
        }
        catch (System.Exception e)
        {
        }
    }

    public static void UpdateMotionParameters3DOF(int optimizationType, int motionType, float speed, float acc, int platformId)
    {
        if (!isActive)
            return;
        try
        {
            SMK3DOF.updateMotionParameters_SMK3DOF(optimizationType, motionType, speed, acc, platformId);
        }
        catch (System.Exception e)
        {
        }
    }

    public static void UpdateMotion3DOF(float frontal_pitch, float lateral_pitch, float lineal_acc_x, float lineal_acc_y, float lineal_acc_z)
    {
        if (!isActive)
            return;
        try
        {
            SMK3DOF.updateMotion_SMK3DOF(frontal_pitch, lateral_pitch, lineal_acc_x, lineal_acc_y, lineal_acc_z);
        }
        catch (System.Exception e)
        {
        }
    }

    public static void UpdateRumble3DOF(int rumbleMode, float freq, float intensity)
    {
        if (!isActive)
            return;

        try
        {
            SMK3DOF.updateRumble_SMK3DOF(rumbleMode, freq, intensity);
        }
        catch (System.Exception e)
        {
        }
    }

    public static void PlayRumble3DOF(int rumbleNumber, float intensity)
    {
        if (!isActive)
            return;
        try
        {
            SMK3DOF.playRumble_SMK3DOF(rumbleNumber, intensity);
        }
        catch (System.Exception e)
        {
        }
    }
    public static void StopRumble3DOF()
    {
        if (!isActive)
            return;
        try
        {
            SMK3DOF.stopRumble_SMK3DOF();
        }
        catch (System.Exception e)
        {
        }
    }

    public static float GetBaseSpeed3DOF(int platform)
    {
        // Returns 0.0f both when inactive and when the driver throws, so a zero speed can also
        // mean no reading.
        if (!isActive)
            return 0.0f;

        var x = 0.0f;
        try
        {
            x  = SMK3DOF.getBaseSpeed_SMK3DOF(platform);
        }
        catch (System.Exception e)
        {
            return 0.0f;
        }

        return x;
    }
    public static float GetBaseAccelerationCurve3DOF(int platform)
    {
        if (!isActive)
            return 0.0f;
        var x = 0.0f;
        try
        {
            x = SMK3DOF.getBaseAccelerationCurve_SMK3DOF(platform);
        }
        catch (System.Exception e)
        {
            return 0.0f;
        }
        return x;
    }
    public static float GetAxisPosition3DOF(int axis, int platform)
    {
        if (!isActive)
            return 0.0f;

        var x = 0.0f;
        try
        {
            x = SMK3DOF.getAxisPosition_SMK3DOF(axis, platform);
        }
        catch (System.Exception e)
        {
            return 0.0f;
        }
        return x;
    }

    public static float GetMotionType3DOF(int platform)
    {
        if (!isActive)
            return 0.0f;

        var x = 0.0f;
        try
        {
            // The driver's int is widened to float, so a motion type of 3 comes back as 3.0f.
            x = SMK3DOF.getMotionType_SMK3DOF(platform);
        }
        catch (System.Exception e)
        {
            return 0.0f;
        }

        return x;
    }


    public static float GetRumbleFreq3DOF(int platform)
    {
        if (!isActive)
            return 0.0f;

        var x = 0.0f;
        try
        {
            x = SMK3DOF.getRumbleFreq_SMK3DOF(platform);
        }
        catch (System.Exception e)
        {
            return 0.0f;
        }
        return x;
    }
    public static float GetRumbleIntensity3DOF(int platform)
    {
        if (!isActive)
            return 0.0f;

        var x = 0.0f;
        try
        {
            x = SMK3DOF.getRumbleIntensity_SMK3DOF(platform);
        }
        catch (System.Exception e)
        {
            return 0.0f;
        }
        return x;
    }
    public static float GetRumbleMode_3DOF(int platform)
    {
        if (!isActive)
            return 0.0f;

        var x = 0.0f;

        try
        {
            x = SMK3DOF.getRumbleMode_SMK3DOF(platform);
        }
        catch (System.Exception e)
        {
            return 0.0f;
        }
        return x;
    }

    public static float GetStatus3DOF(int platform)
    {
        if (!isActive)
            return 0.0f;

        var x = 0.0f;
        try

        {
            x = SMK3DOF.getStatus_SMK3DOF(platform);
        }
        catch (System.Exception e)
        {
            return 0.0f;
        }
        return x;
    }
    public static int GetOptimizationType3DOF(int platform)
    {
        if (!isActive)
            return 0;

        var x = 0;
        try
        {
            x = SMK3DOF.getOptimizationType_SMK3DOF(platform);
        }
        catch (System.Exception e)
        {
            return 0;
        }
        return x;
    }


    public static bool Close3DOF()
    {
        // Closing an inactive handler counts as success and does not call the driver.
        if (!isActive)
            return true;

        var platformClosed = true;
        try
        {
            platformClosed = SMK3DOF.close_SMK3DOF();
            // Cleared whenever the driver returns, even with false, so a later Start3DOF calls the
            // driver again; if the call throws, the flag stays true and false is returned.
            isActive = false;
        }
        catch (System.Exception e)
        {
            platformClosed = false;
        }
        return platformClosed;
    }

    public static string GetLastCommError_3DOF()
    {
        if (!isActive)
            return string.Empty;
        var commError = string.Empty;
        try
        {
            // Can be null when the driver returns a zero pointer, because the conversion in
            // SMK3DOF then yields null.
            commError = SMK3DOF.getLastCommError_SMK3DOF();
        }
        catch (System.Exception e)
        {
            return string.Empty;
        }
        return commError;
    }

}
