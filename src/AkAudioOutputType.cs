using UnityEngine;



/// Predefined Audio Device Shareset IDs.
/// \akinclude
public enum AkAudioOutputType : int
{
	AkOutput_None = 0,	///< No sound engine output
	AkOutput_Dummy = 1,	///< Dummy audio device
	AkOutput_MergeToMain = 2,	///< Merge to Main audio device
	AkOutput_Main = 3,	///< Main audio device
	AkOutput_Secondary = 4,	///< Alternate audio device
	/// <summary>
	/// Counts the five values 0 through 4, so Plugin follows it at 6.
	/// </summary>
	AkOutput_NumBuiltInOutputs = 5,	///< Number of built-in outputs
	AkOutput_Plugin = 6,	///< Plugin audio device
}
