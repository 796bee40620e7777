/*
 * Zenject IInitializable service that saves IDrivingEvent instances one at a time.
 */
using Zenject;

namespace TellaDor.Services
{
    public interface IDrivingEventsService : IInitializable
    {
        void SaveDrivingEvent(IDrivingEvent drivingEvent);
    }
}
