/*
 * Dispose pattern base: Dispose and the finalizer both call the abstract Dispose(bool), and
 * Dispose then suppresses finalization.
 */
using System;

namespace TubeContracts.Pattern
{
    public abstract class Disposable : IDisposable
    {
        protected bool disposed = false;

        ~Disposable() => Dispose(false);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract void Dispose(bool disposing);
    }
}
