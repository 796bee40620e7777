namespace TellaDor.Services
{
    /// <summary>
    /// Service ready to use
    /// </summary>
    public delegate void ServiceReady(IService service);

    /// <summary>
    /// Failure carries an error group, a code within that group, and a reason text.
    /// </summary>
    public delegate void ServiceInitializationFailed(IService service, int groupCode, int errorCode, string reason);

    /// <summary>
    /// Base contract for every service: a name, a ready flag, and ready and failure events.
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// Name that identifies the service.
        /// </summary>
        string ServiceName
        {
            get;
        }

        /// <summary>
        /// Check if the service is ready to use
        /// </summary>
        bool IsServiceReady
        {
            get;
        }

        /// <summary>
        /// Subscribe to this event if you want to do something when the service is ready
        /// </summary>
        event ServiceReady OnServiceReady;
        /// <summary>
        /// Raised instead of OnServiceReady when initialisation fails.
        /// </summary>
        event ServiceInitializationFailed OnServiceFailed;
    }
}
