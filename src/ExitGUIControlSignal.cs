/// <summary>
/// Zenject signal without arguments; SceneGUIService listens to it to pass Exit on.
/// </summary>
public class ExitGUIControlSignal : Zenject.Signal<ExitGUIControlSignal>
{
}
