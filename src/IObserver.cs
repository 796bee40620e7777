/// <summary>
/// Observer callback that receives the notifying observable and an optional argument.
/// </summary>
public interface IObserver
{
    void notify(IObservable o, System.Object arg);
}
