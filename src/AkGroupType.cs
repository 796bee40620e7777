using UnityEngine;



/// Switch group type.
/// \sa AK::SoundEngine::SetSwitch
/// \sa AK::SoundEngine::AddSwitch
/// \sa AK::SoundEngine::RemoveSwitch
/// \akinclude
public enum AkGroupType : int
{
	/// <summary>
	/// Zero, so an unset value means a switch group.
	/// </summary>
	AkGroupType_Switch = 0,	///< Standard switch group type
	AkGroupType_State = 1,	///< State group type
}
