using UnityEngine;



public struct AkEventCallbackMsg
{
	public AkCallbackType type; ///< The event type for this callback.
	public GameObject sender; ///< The AkGameObject for which the event was triggered.
	/// <summary>
	/// The concrete type of info depends on type, so check type before casting.
	/// </summary>
	public object info; ///< Contains information about the event, depending on the event type. See the documentation for AkCallbackType for a table of available event types and callback structures.
}
