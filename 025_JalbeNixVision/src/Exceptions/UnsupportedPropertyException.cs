/*
 * Signals an unsupported property and can be created with or without a message.
 */
using System;

namespace JalbeNix.Vision.Exceptions
{
    public class UnsupportedPropertyException : Exception
    {
        public UnsupportedPropertyException() {}

        public UnsupportedPropertyException(string message) : base(message){}
    }
}
