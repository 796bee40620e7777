// Part of the iTS traffic stand-in (not the package's API): the handler list behind the events of
// TSPlayerFinder and TSPlayerReservePoints. Their event arguments (LaneChangedEventArgs,
// TrafficLightEventArgs, StopConnectorEventArgs, YieldConnectorEventArgs) are classes of the
// project's own assembly, which the stand-ins cannot name, so these events take any handler
// (`finder.LaneChanged += OnPointChanged;`, `-=` removes it) and Raise passes the arguments on
// (RaiseNew makes the argument object of the type the handler takes).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

public sealed class TSEventSlot
{
    private readonly List<Delegate> _handlers = new List<Delegate>();

    public int Count => _handlers.Count;

    public static TSEventSlot operator +(TSEventSlot slot, Delegate handler)
    {
        slot = slot ?? new TSEventSlot();
        if (handler != null) slot._handlers.Add(handler);
        return slot;
    }

    public static TSEventSlot operator -(TSEventSlot slot, Delegate handler)
    {
        if (slot != null && handler != null)
        {
            int i = slot._handlers.LastIndexOf(handler);
            if (i >= 0) slot._handlers.RemoveAt(i);
        }
        return slot;
    }

    /// <summary>Calls each handler with the sender and an event-argument object of the type the handlers'
    /// second parameter declares, made from these constructor arguments.</summary>
    public void RaiseNew(object sender, params object[] eventArgs)
    {
        if (_handlers.Count == 0) return;
        ParameterInfo[] parameters = _handlers[0].Method.GetParameters();
        Raise(sender, Activator.CreateInstance(parameters[parameters.Length - 1].ParameterType, eventArgs));
    }

    /// <summary>Calls each handler, in the order added, with these arguments.</summary>
    public void Raise(params object[] args)
    {
        foreach (Delegate handler in _handlers.ToArray())
        {
            try
            {
                handler.DynamicInvoke(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
