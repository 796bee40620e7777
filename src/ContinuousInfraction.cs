/*
 * Turns a level set through SetInfraction into infraction events: after Init, each frame the edge
 * filter polls IsInfringing, and its OnHigh edge fires the event.
 */
using TellaDor.Services;
using UnityEngine;

public class ContinuousInfraction : InfractionFSM
{
    private FilteredSignalEdge signalEdge;
    private bool isInfringing;
    override public bool IsInfringing()
    {
        return isInfringing;
    }
    public override void Init()
    {
        this.signalEdge = new FilteredSignalEdge(IsInfringing, 0.1f, 0.1f);
        this.signalEdge.OnHigh += HighFlankDetected;
        _initialized = true;
    }

    private void HighFlankDetected()
    {
        FireInfractionEvent();
    }

    public override void SetInfraction(bool isInfraction)
    {
        isInfringing = isInfraction;
    }

    private void Update()
    {
        // Before Init there is no filter, so frames are skipped.
        if (!_initialized)
        {
            return;
        }
        signalEdge.Update();
    }
}
