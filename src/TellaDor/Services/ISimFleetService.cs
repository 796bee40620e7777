/*
 * Global contract that validates the system either synchronously or asynchronously. Check, HWID
 * and serial number results are reported through events. It also exposes identifiers and the
 * authentication type.
 */
namespace TellaDor.Services
{
    /// <summary>
    /// Result from simfleet check System
    /// </summary>
    public delegate void SimFleetOperationResult(WSResult result);

    public interface ISimFleetService : IGlobalService
    {
        string HWID
        {
            get;
        }
        string SerialNumber
        {
            get;
        }
        string IP
        {
            get;
        }
        string CheckSimSerialNumber
        {
            get;
        }
        ContextParamKeys.AuthenticationType GetAuthenticationType();
        event SimFleetOperationResult OnCheckSimResult;
        event SimFleetOperationResult OnHWIdResult;
        event SimFleetOperationResult OnSerialNumberResult;

        void SynchronousValidateSystem();

        void AsynchronousValidateSystem();

    }
}
