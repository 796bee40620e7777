/*
 * Zenject signal without arguments, fired on the instructor side when a SIM_CLOSE_SESSION notice
 * arrives.
 */
using Zenject;

public class SimClosingNetSessionSignal : Signal<SimClosingNetSessionSignal>
{
    
}
