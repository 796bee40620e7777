using UnityEngine;

namespace TellaDor.Log
{
    /// <summary>
    /// A Unity logger that also handles log output and carries the hardware id.
    /// </summary>
    public interface IExtendedLogger : ILogger, ILogHandler
    {
        /// <summary>
        /// Cerrar el Logger correctamente
        /// </summary>
        void CloseLogger();

        /// <summary>
        /// Hardware id attached to log entries.
        /// </summary>
        string HWID { get; set; }
    }
}
