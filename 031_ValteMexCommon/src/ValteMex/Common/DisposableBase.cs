using System;

namespace ValteMex.Common
{
    /// <summary>
    /// Dispose pattern base: derived classes override <see cref="Dispose(bool)"/> and call the base last.
    /// </summary>
    public abstract class DisposableBase : IDisposable
    {
        protected bool Disposed { get; private set; }

        ~DisposableBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Disposed = true;
        }
    }
}
