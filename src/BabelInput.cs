/*
 * Static wrapper over the SMKBabel calls: it starts, stops and polls the Babel link, and it reads
 * or writes signal values keyed by each BabelSignal's Name.
 */
using UnityEngine;

public static class BabelInput
{

    public enum InitStatusCode
    {
        Ok = 1,
        NotUsed = 0,
        FileError = -1,
        SocketError = -2,
        ModuleError = -3,
        NotInitYet = -4,
    }

    public static BabelInput.InitStatusCode initStatusCode = InitStatusCode.NotInitYet;

    #region Methods

    public static bool InitBabel()
    {
        if (IsActive()) return true;
        int result = SMKBabel.start_SMKBabel();
        // Only reached when Babel is not yet active, so initStatusCode keeps its last value
        // (NotInitYet at first) whenever the start call is skipped.
        initStatusCode = (InitStatusCode)result;
        return result == (int)InitStatusCode.Ok;
    }

    public static void CloseBabel()
    {
        SMKBabel.close_SMKBabel();
    }

    public static bool IsActive()
    {
        int status = SMKBabel.getStatus_SMKBabel();
        return status > 0;
    }

    public static float GetRawValue(BabelSignal signal)
    {
        return SMKBabel.getValue_SMKBabel(signal.Name);
    }

    public static float GetAxisValue(BabelSignal signal)
    {
        return SMKBabel.getValue_SMKBabel(signal.Name);
    }

    public static bool GetButtonValue(BabelSignal signal)
    {
        // A reading counts as pressed only above 0.5; exactly 0.5 reads as released.
        return SMKBabel.getValue_SMKBabel(signal.Name) > 0.5F;
    }

    public static void SetButtonValue(BabelSignal signal, float value)
    {
        SMKBabel.setValue_SMKBabel(signal.Name, value);
    }

    public static bool Exists()
    {
        // Any exception from the status call gives false. A reachable but inactive Babel still
        // returns true.
        try
        {
            IsActive();
            return true;
        }
        catch
        {
            return false;
        }
    }


    #endregion Methods
}
