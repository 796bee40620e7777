using UnityEngine;



public enum AkBusType : int
{
	/// <summary>
	/// Distinct bits 1 and 2, so the two types can be told apart with a mask.
	/// </summary>
	AkBusType_Master = 0x00000001,	///< Master bus - encapsulate all primary buses. Controls global focus if "focus per bus" is activated.
	AkBusType_Primary = 0x00000002,	///< Primary bus - encapsulate all secondary buses
}
