using System;

namespace AuxiliaryFunctions
{
    /// <summary>
    /// Releasing of resources that may already be gone.
    /// </summary>
    public static class Termination
    {
        /// <summary>
        /// Disposes obj if there is one and clears the reference.
        /// </summary>
        public static void SafeDispose<T>(ref T obj) where T : class, IDisposable
        {
            var disposable = obj;
            obj = null;
            disposable?.Dispose();
        }
    }
}
