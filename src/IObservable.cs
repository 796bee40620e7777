/// <summary>
/// Observable contract that manages an observer list, keeps a changed flag and notifies observers,
/// with or without an argument.
/// </summary>
public interface IObservable
{
    void addObserver(IObserver o);
    void clearChanged();
    int countObservers();
    void deleteObserver(IObserver o);
    void deleteObservers();
    bool hasChanged();
    void notifyObservers();
    void notifyObservers(object arg);
    void setChanged();
}
