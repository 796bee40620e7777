using UnityEngine;



/// Sound Qualities.
/// \akinclude
public enum AkSoundQuality : int
{
	/// <summary>
	/// Zero, so an unset value keeps high quality.
	/// </summary>
	AkSoundQuality_High = 0,	///< High sound quality (default)
	AkSoundQuality_Low = 1,	///< Low sound quality
}
