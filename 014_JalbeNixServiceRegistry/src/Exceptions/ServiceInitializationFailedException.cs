/*
 * Exception for a failed service initialization, carrying only a message text.
 */
using System;

namespace JalbeNix.ServiceRegistry.Exceptions
{
    public class ServiceInitializationFailedException : Exception
    {
        public ServiceInitializationFailedException(string message) : base(message)
        {
        }
    }
}
