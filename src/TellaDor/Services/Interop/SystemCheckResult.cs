using System;

namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Represents the result obtained from CheckSystem
    /// </summary>
    public class SystemCheckResult : InterOpResult, ISystemCheckResult
    {
        /// <summary>
        /// Initializes an instance of SystemCheckResult.
        /// </summary>
        /// <param name="m_ReturnCode">Return code of the system check method.</param>
        /// <param name="m_Message">Result message.</param>
        /// <param name="m_HasToInterrupt">Indicates if the user must exit the game.</param>
        public SystemCheckResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt) : base (m_ReturnCode, m_Message, m_HasToInterrupt) { }
        /// <summary>
        /// Initializes an instance of SystemCheckResult with an inner Exception.
        /// </summary>
        /// <param name="m_ReturnCode">Return code of the system check method.</param>
        /// <param name="m_Message">Result message.</param>
        /// <param name="m_HasToInterrupt">Indicates if the user must exit the game.</param>
        /// <param name="m_InnerException"></param>
        public SystemCheckResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt, Exception m_InnerException) : base (m_ReturnCode, m_Message, m_HasToInterrupt, m_InnerException) { }
    }
}
