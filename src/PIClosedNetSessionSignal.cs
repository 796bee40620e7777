/*
 * Zenject signal without arguments, fired by the session manager when a PI_CLOSED notice arrives.
 */
using Zenject;

public class PIClosedNetSessionSignal : Signal<PIClosedNetSessionSignal>
{
    
}
