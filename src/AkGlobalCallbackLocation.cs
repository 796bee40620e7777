using UnityEngine;



/// Identify task to run a callback in the sound engine thread.
/// \akinclude
public enum AkGlobalCallbackLocation : int
{
	AkGlobalCallbackLocation_Register = 1 << 0,
	AkGlobalCallbackLocation_Begin = 1 << 1,
	AkGlobalCallbackLocation_PreProcessMessageQueueForRender = 1 << 2,
	AkGlobalCallbackLocation_BeginRender = 1 << 3,
	AkGlobalCallbackLocation_EndRender = 1 << 4,
	AkGlobalCallbackLocation_End = 1 << 5,
	AkGlobalCallbackLocation_Term = 1 << 6,
	/// <summary>
	/// A count, 7, not a flag. It overlaps Register, Begin and PreProcessMessageQueueForRender
	/// (1|2|4), so never OR it into a location mask.
	/// </summary>
	AkGlobalCallbackLocation_Num = 7,
}
