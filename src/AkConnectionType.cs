using UnityEngine;



/// Bus hierarchy connection type that depends on which type of send (if any) to 
/// the main output was used by the emitter (game object).
/// \akinclude
/// \sa AkRoutingManager::RegisterCallback
public enum AkConnectionType : int
{
	/// <summary>
	/// Direct is 0 while the sends are the distinct bits 1, 2 and 4, so a mask test for Direct
	/// always fails. Compare for equality instead.
	/// </summary>
	ConnectionType_Direct = 0x0,					///< Direct connection.
	ConnectionType_GameDefSend = 0x1,				///< Connection made on game-defined auxiliary send. The listener is also affected by such send busses.
	ConnectionType_UserDefSend = 0x2,				///< Connection made on user-defined auxiliary send (when NodeBaseParams::base::m_bUseUserAuxSends is true).
	ConnectionType_CrossDeviceSend = 0x4,			///< Connection to a device in the device tree from a bus (member of master-secondary bus's bus hierarchy) that is cross device.
}
