/// <summary>
/// Zenject signal carrying one string argument, with no members of its own.
/// </summary>
public class ErrorGUIControlSignal : Zenject.Signal<ErrorGUIControlSignal, string>
{
}
