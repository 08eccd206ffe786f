using System;

namespace Dratanor.Office
{
    /// <summary>
    /// Owns disposable children and is told when one of them is disposed before the owner.
    /// </summary>
    public interface IDisposableOwner
    {
        void NotifyDisposed(IDisposable child);
    }
}
