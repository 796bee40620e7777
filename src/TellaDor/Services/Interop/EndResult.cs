/*
 * A result subtype that adds nothing but two constructors forwarding the code, message, interrupt
 * flag and optional inner exception to InterOpResult.
 */
using System;

namespace TellaDor.Services.Interop {
    public class EndResult : InterOpResult {
		public EndResult(int m_ReturnCode,string m_Message,bool m_HasToInterrupt) : base(m_ReturnCode,m_Message,m_HasToInterrupt){}
		public EndResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt, Exception m_InnerException) : base(m_ReturnCode, m_Message, m_HasToInterrupt, m_InnerException) { }
	}
}
