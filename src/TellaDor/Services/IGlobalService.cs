/*
 * Extends IService with a single GlobalInitialization step.
 */
namespace TellaDor.Services
{
    public interface IGlobalService : IService
    {
        void GlobalInitialization();
    }
}
