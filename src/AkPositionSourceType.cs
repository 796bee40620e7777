using UnityEngine;



/// Source of speaker position.
/// \akinclude
public enum AkPositionSourceType : int
{
	/// <summary>
	/// Zero, so an unset value selects the user-defined source.
	/// </summary>
	AkUserDef = 0,	///< User-defined source.
	AkGameDef = 1,	///< Game-defined source.
}
