using UnityEngine;



/// \sa AkOutputSettings
public enum AkChannelOrdering : int
{
	/// <summary>
	/// Zero, so a default-initialised value uses the standard ordering.
	/// </summary>
	ChannelOrdering_Standard = 0,	///< Wwise standard channel ordering (FL FR FC LFE BL BR...)
	ChannelOrdering_RunTime = 1,	///< Driver/OS standard channel ordering (SMPTE ,ITU, etc.)
}
