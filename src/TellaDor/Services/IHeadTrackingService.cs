/*
 * Global service whose only extra operation resets head-tracking centering.
 */
namespace TellaDor.Services
{
    public interface IHeadTrackingService : IGlobalService
    {
        void ResetCentering();
    }
}
