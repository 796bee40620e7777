/*
 * Event data with no fields, used only to signal that a service is ready.
 */
using System;

namespace TellaDor.Services
{
	public class ServiceReadyEvent : EventArgs 
	{
		public ServiceReadyEvent ()
		{
		}
	}
}
