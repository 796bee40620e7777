/*
 * Detects rising edges of a polled boolean: each Update samples the source, sets IsUp for that
 * call only when the signal went from false to true, and then raises OnSignalUp.
 */
using System;
using UnityEngine;

public class SignalEdge
{
    private bool isUp;
    private bool signal;
    private bool invertedAndRetarderSignal;
    private Func<bool> GetSignal;

    public event Action OnSignalUp;

    public SignalEdge(Func<bool> GetSignal)
    {
        this.GetSignal = GetSignal;
    }

    public bool IsUp { get { return isUp; } }

    public void Update()
    {
        signal = GetSignal();
        isUp = signal && invertedAndRetarderSignal;

        if (isUp && OnSignalUp != null)
        { OnSignalUp(); }

        // Holds the negated sample for the next call. It starts false, so a signal that is already
        // true on the first Update is not reported. Example: samples false, true, true give IsUp
        // false, true, false.
        invertedAndRetarderSignal = !signal;
    }
}
