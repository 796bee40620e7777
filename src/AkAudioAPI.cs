using UnityEngine;



public enum AkAudioAPI : int
{
	AkAPI_Wasapi = 1 << 0,	///< API Wasapi
	AkAPI_XAudio2 = 1 << 1,	///< API XAudio2
	AkAPI_DirectSound = 1 << 2,	///< API DirectSound
	/// <summary>
	/// The union of the three flags, value 7. Combine the others with bitwise OR.
	/// </summary>
	AkAPI_Default = ((1 << 0) | (1 << 1) | (1 << 2)),	///< All audio device API available on the current platform
}
