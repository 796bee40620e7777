/*
 * Zenject signal without arguments, fired by the session manager when a PI_LEAVING_SESSION notice
 * arrives.
 */
using Zenject;

public class PILeavingNetSessionSignal : Signal<PILeavingNetSessionSignal>
{
    
}
