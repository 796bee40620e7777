/*
 * Generic pool contract: GetObject fetches an object by string id, and ReleaseObject hands it
 * back.
 */
namespace TellaDor.Services
{
    public interface IAbstractEntityPool<T>
    {
        T GetObject(string id);

        void ReleaseObject(T obj);
    }
}
