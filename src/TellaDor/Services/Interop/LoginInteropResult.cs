/*
 * Result of a login call. Each constructor only forwards its arguments to InterOpResult; the
 * loginCodes outcome is set by the caller after construction.
 */
namespace TellaDor.Services.Interop
{
	using System;

	public class LoginInteropResult : InterOpResult
	{
		/// <summary>
		/// Filled in after construction: LOGIN_SCHEDULED, LOGIN_CONTINUE or LOGIN_ERROR.
		/// </summary>
		public LOGIN_CODES loginCodes;


        public LoginInteropResult() : base()
		{
		}

        public LoginInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt) : base(m_ReturnCode, m_Message, m_HasToInterrupt)
		{
		}

		public LoginInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt,Exception m_InnerException) : base(m_ReturnCode, m_Message, m_HasToInterrupt, m_InnerException)
		{
		}




	}
}
