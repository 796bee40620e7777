/*
 * Exception with a message and an optional inner cause, both passed straight to the base
 * constructors.
 */
using System;

public class HUDElementCreationException : Exception
{
	public HUDElementCreationException(string message)
		: base(message)
	{
	}

	public HUDElementCreationException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
