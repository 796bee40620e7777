/*
 * Result of a logout call, with the same three constructors and loginCodes field as the login
 * result. Each constructor only forwards its arguments to InterOpResult.
 */
namespace TellaDor.Services.Interop
{
	using System;

	public class LogoutInteropResult : InterOpResult
	{
		public LOGIN_CODES loginCodes;


		public LogoutInteropResult() : base()
		{
		}

		public LogoutInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt) : base(m_ReturnCode, m_Message, m_HasToInterrupt)
		{
		}

		public LogoutInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt,Exception m_InnerException) : base(m_ReturnCode, m_Message, m_HasToInterrupt, m_InnerException)
		{
		}




	}
}
