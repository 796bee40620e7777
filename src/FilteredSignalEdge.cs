/*
 * Debounces a boolean signal: a raw change counts only after it has held for timeToHigh or
 * timeToLow seconds of Time.time, and then it flips the filtered state and raises OnHigh or OnLow.
 * Each Update first clears the one-shot pulses from the previous call, then finds raw edges from
 * the two stored samples, then checks the timers. Only at the end does it store the new sample, so
 * an edge is seen one call after it arrives. A time stamp set to infinity means no change is
 * pending. Filtered transitions alternate, because rising needs the finish stamp to be no earlier
 * than the start stamp, and falling needs the reverse.
 */
using UnityEngine;
using System;

public class FilteredSignalEdge
{
    readonly float timeToHigh;
    readonly float timeToLow;

    bool rawSignal;
    bool filteredSignal;
    bool highPulse;
    bool lowPulse;
    bool lastRawSignal;

    float highTimeStamp;
    float lowTimeStamp;
    /// <summary>
    /// Both stamps start at zero, so the first filtered transition may go in either direction.
    /// </summary>
    float startTimeStamp;
    float finishTimeStamp;

    readonly Func<bool> GetRawSignal;

    public event Action OnHigh;
    public event Action OnLow;


    public FilteredSignalEdge(Func<bool> GetRawSignal, float timeToHigh, float timeToLow)
    {
        this.GetRawSignal = GetRawSignal;
        this.timeToHigh = timeToHigh;
        this.timeToLow = timeToLow;

        highTimeStamp = Mathf.Infinity;
        lowTimeStamp = Mathf.Infinity;
    }

    /// <summary>
    /// Stores no signal source, so it pairs with Update(bool) rather than the parameterless Update.
    /// </summary>
    public FilteredSignalEdge(float timeToHigh, float timeToLow) : this(null, timeToHigh, timeToLow)
    { }

    public bool RawSignal { get { return rawSignal; } }
    public bool FilteredSignal { get { return filteredSignal; } }
    public bool HighPulse { get { return highPulse; } }
    public bool LowPulse { get { return lowPulse; } }


    public void Update(bool externalRawSignal)
    {
        if (highPulse)
        {
            highPulse = false;
            // Resetting to infinity stops the same rising edge from firing again on the next call.
            highTimeStamp = Mathf.Infinity;
        }

        if (lowPulse)
        {
            lowPulse = false;
            lowTimeStamp = Mathf.Infinity;
        }

        if (IsHighRaw())
        {
            lowTimeStamp = Mathf.Infinity;
            // Starts the hold timer; a later falling raw edge cancels it before it can complete.
            highTimeStamp = Time.time;
        }

        if (IsLowRaw())
        {
            highTimeStamp = Mathf.Infinity;
            lowTimeStamp = Time.time;
        }

        // Example with timeToHigh 0.5: a rising edge stamped at 1.0 fires here on the first call
        // after time 1.5, unless the raw signal fell back in between.
        if (IsHighFiltered())
        {
            highPulse = true;
            startTimeStamp = Time.time;
            filteredSignal = true;
            if (OnHigh != null)
            { OnHigh(); }
        }

        if (IsLowFiltered())
        {
            lowPulse = true;
            finishTimeStamp = Time.time;
            filteredSignal = false;
            if (OnLow != null)
            { OnLow(); }
        }

        lastRawSignal = rawSignal;
        rawSignal = externalRawSignal;
    }

    public void Update()
    {
        // Polls the source given to the constructor.
        Update(GetRawSignal());
    }

    bool IsHighRaw()
    {
        bool r = true;
        return (!lastRawSignal && rawSignal == r);
    }

    bool IsLowRaw()
    {
        return (lastRawSignal && !rawSignal);
    }

    bool IsHighFiltered()
    {
        // With an infinite stamp the difference is negative infinity, so this stays false until a
        // raw edge sets the stamp.
        return (Time.time - highTimeStamp > timeToHigh) && (finishTimeStamp >= startTimeStamp);
    }

    bool IsLowFiltered()
    {
        return (Time.time - lowTimeStamp > timeToLow) && (startTimeStamp >= finishTimeStamp);
    }
}
