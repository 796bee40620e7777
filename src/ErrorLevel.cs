using UnityEngine;



/// Error level used to tune error callback verbosity.
/// \sa
/// - AK::SoundEngine::RegisterErrorCallback
/// - AK::SoundEngine::GetDefaultErrorLevels
/// - AK::SoundEngine::GetIndividualErrorLevels
/// - AK::SoundEngine::SetIndividualErrorLevel
/// - AK::SoundEngine::ResetIndividualErrorLevel
public enum ErrorLevel : int
{
	ErrorLevel_Message = 1 << 0,	///< Enable message-type notifications
	ErrorLevel_Error = 1 << 1,	///< Enable error-type notifications
	/// <summary>
	/// Message|Error, value 3. Test single levels with a mask, since All sets both bits.
	/// </summary>
	ErrorLevel_All = (ErrorLevel_Message | ErrorLevel_Error),	///< Enable message- and error-type notifications
}
