/*
 * Anything persistable exposes a string representation for writing.
 */
namespace TellaDor.Services
{
    public interface IPersistent
    {
        string PersistentRepresentation { get; }

    }
}
