/*
 * Tags an interop result as an initial-login result by also implementing
 * IInitialLoginInteropResult. Both constructors pass every argument to InterOpResult unchanged.
 */
using System;

namespace TellaDor.Services.Interop
{
    public class InitialLoginInteropResult : InterOpResult, IInitialLoginInteropResult
	{
		public InitialLoginInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt) : base(m_ReturnCode, m_Message, m_HasToInterrupt) {}
		public InitialLoginInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt, Exception m_InnerException) : base(m_ReturnCode, m_Message, m_HasToInterrupt, m_InnerException) {}
	}

}
