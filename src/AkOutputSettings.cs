using UnityEngine;



/// Panner types.
/// \sa AkSoundPosition
/// \akinclude
public enum AkPannerType : int
{
	/// <summary>
	/// Zero, so an unset panner type means 2D panning.
	/// </summary>
	Ak2D = 0x0,	///< 2D panning.
	Ak3D = 0x1,	///< 3D panning.
}

/// Panning rules.
/// \sa AK::SoundEngine::SetPanningRule
/// \akinclude
public enum AkPanningRule : int
{
	AkPanningRule_Speakers = 0,	///< Direct speaker assignment
	AkPanningRule_Headphones = 1,	///< Stereo Headphones
}
