using System;

namespace TellaDor.Services
{
	/// <summary>
	/// This event should be fired to notice all objects subscribed to it that this service is ready
	/// </summary>
	public delegate void ServiceReady ();


	/// <summary>
	/// Carries no data; readiness is signalled by the event alone.
	/// </summary>
	public class ServiceReadyEvent : EventArgs 
	{
		public ServiceReadyEvent ()
		{
		}
	}
}
