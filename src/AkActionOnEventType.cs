using UnityEngine;



/// Action to execute on an event.
/// \akinclude
public enum AkActionOnEventType : int
{
	/// <summary>
	/// Values are explicit, so the number, not the name, selects the action. Keep them fixed.
	/// </summary>
	AkActionOnEventType_Stop = 0,	///< Stop
	AkActionOnEventType_Pause = 1,	///< Pause
	AkActionOnEventType_Resume = 2,	///< Resume
	AkActionOnEventType_Break = 3,	///< Break
	AkActionOnEventType_ReleaseEnvelope = 4,	///< Release the envelope
}
