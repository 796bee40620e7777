/*
 * Exception types thrown by the service layer, each separated by its class so callers can catch
 * one kind of failure. Every one only forwards a message, and optionally an inner exception, to
 * System.Exception and adds no state of its own. They cover a missing variable, a missing service
 * factory, a locator failure, inconsistent service data and a failed service creation.
 */
namespace TellaDor.Services
{
	using System;

	public class VariableNotFoundException : Exception
	{
		public VariableNotFoundException(string message) : 
			base(message) {}
		public VariableNotFoundException(string message, Exception innerException) : 
			base(message, innerException) {}
	}


	public class ServiceFactoryNotFoundException : Exception
	{
		public ServiceFactoryNotFoundException (string message) : 
			base(message) {}
		public ServiceFactoryNotFoundException (string message, Exception innerException) : 
			base(message, innerException) {}
	}


	public class ServiceLocatorException : Exception
	{
		public ServiceLocatorException (string message) : 
			base(message) {}
		public ServiceLocatorException (string message, Exception innerException) : 
			base(message, innerException) {}
	}


	public class InconsistentServiceDataException : Exception
	{
		public InconsistentServiceDataException (string message) : 
			base(message) {}
		public InconsistentServiceDataException(string message, Exception innerException) : 
			base(message, innerException) {}
	}


    public class ServiceCreationException : Exception
    {
        public ServiceCreationException(string message) :
            base(message) { }
        public ServiceCreationException(string message, Exception innerException) :
            base(message, innerException) { }
    }
}
