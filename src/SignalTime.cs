/*
 * Classifies how long a signal has been held, from the elapsed hold time that the caller passes to
 * SetSignalTime on each update. Values below 0.01 count as released. A release after a hold
 * shorter than longTime raises a short pulse. While the signal is held, a long pulse repeats each
 * time the accumulated hold time exceeds longTime. Every flag is cleared at the start of each
 * call, so the pulse flags last for one call.
 */
using UnityEngine;
using System;

public class SignalTime
{
    private float lastSignalTime;
    private float signalTime;
    private float longTime;
    private const float ZERO = 0.01f;

    private float longTimeAccumulator;

    public SignalTime() : this(1.0f)
    {
    }

    public SignalTime(float longTime)
    {
        lastSignalTime = 0.0f;
        signalTime = 0.0f;
        IsShortTimePulse = false;
        IsLongTimePulse = false;
        this.longTime = longTime;
        longTimeAccumulator = 0.0f;
    }

    public bool IsShortTime { get; private set; }
    public bool IsShortTimePulse { get; private set; }
    public bool IsLongTime { get; private set; }
    public bool IsLongTimePulse { get; private set; }

    public event Action OnShortTimePulse;
    public event Action OnLongTimePulse;

    public void SetLongTime(float newLongTime)
    {
        longTime = newLongTime;
    }

    public void SetSignalTime(float newSignalTime)
    {
        IsShortTime = false;
        IsShortTimePulse = false;
        IsLongTime = false;
        IsLongTimePulse = false;

        lastSignalTime = signalTime;
        signalTime = newSignalTime;

        if (signalTime < ZERO)
        {
            longTimeAccumulator = 0.0f;
        }

        // Example with longTime 1: passing 0.5 then 0 gives a short pulse, but passing 1.5 then 0
        // does not, because that hold was already long.
        if (signalTime < ZERO && lastSignalTime > ZERO && lastSignalTime < longTime)
        {
            IsShortTimePulse = true;
            if (OnShortTimePulse != null)
            { OnShortTimePulse(); }
        }

        if (signalTime > ZERO)
        {
            IsShortTime = signalTime < longTime;
            IsLongTime = signalTime >= longTime;

            var dt = signalTime - lastSignalTime;
            // Example with longTime 1: inputs 0.4, 0.8, 1.2 accumulate to 1.2, which fires a long
            // pulse on the third call and restarts the count from zero.
            longTimeAccumulator += dt;

            if (longTimeAccumulator > longTime)
            {
                IsLongTimePulse = true;
                longTimeAccumulator = 0;
                if (OnLongTimePulse != null)
                { OnLongTimePulse(); }
            }
        }
    }
}
