/*
 * Exception for Q-Link connect failures, with the usual empty, message and inner-exception
 * constructors.
 */
using System;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class QLinkConnectException : Exception
    {
        public QLinkConnectException()
        {
        }

        public QLinkConnectException(string message) : base(message)
        {
        }

        public QLinkConnectException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
