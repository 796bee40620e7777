/*
 * Writer contract with a separate Write step and Dispose step.
 */
namespace TellaDor.Services.Bus
{
    public interface IBusWriter
    {
        void Write();

        void Dispose();
    }
}
