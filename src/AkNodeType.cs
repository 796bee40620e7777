using UnityEngine;



public enum AkNodeType : int
{
	/// <summary>
	/// Zero, so an unset value means the default type.
	/// </summary>
	AkNodeType_Default = 0x0,	///< Standard bus without built-in mixer
	AkNodeType_Bus = 0x1,	///< Special Master-Secondary bus,
}
