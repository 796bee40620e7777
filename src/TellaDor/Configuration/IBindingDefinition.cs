/*
 * Contract whose Bind method registers bindings into a Zenject container.
 */
namespace TellaDor.Configuration
{
    public interface IBindingDefinition
    {
        void Bind(Zenject.DiContainer container);
    }
}
