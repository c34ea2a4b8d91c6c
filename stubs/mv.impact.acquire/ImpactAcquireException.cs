// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the exception of a refused driver call.
using System;

namespace mv.impact.acquire
{
    /// <summary>
    /// Thrown when the driver refuses a call, e.g. a value outside a property's range.
    /// </summary>
    public class ImpactAcquireException : Exception
    {
        public ImpactAcquireException(string message, int errorCode) : base(message)
        {
            this.errorCode = errorCode;
        }

        public int errorCode { get; }

        /// <summary>
        /// Runs a driver call and turns a driver error into this exception.
        /// </summary>
        internal static T Guard<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (mvDeviceManager.DriverException ex)
            {
                throw new ImpactAcquireException(ex.Message, ex.ErrorCode);
            }
        }

        internal static void Guard(Action call)
        {
            Guard(() =>
            {
                call();
                return 0;
            });
        }
    }
}
