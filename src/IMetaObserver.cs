/// <summary>
/// Observer callback that receives a type, a ready flag and an object reference.
/// </summary>
public interface IMetaObserver
{
    void metaNotify(System.Type type, bool ready, object reference);
}
