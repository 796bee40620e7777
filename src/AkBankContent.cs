using UnityEngine;



/// Bank load options.
/// \sa AK::SoundEngine::LoadBank
/// \sa AK::SoundEngine::LoadBankMemoryView
public enum AkBankContent : int
{
	/// <summary>
	/// Zero, so a default-initialised value loads structure only, without media.
	/// </summary>
	AkBankContent_StructureOnly = 0,	///< Only the actual bank file structure HIRC (events, structures...) is loaded.
	AkBankContent_All = 1,	///< All bank data is loaded
}
