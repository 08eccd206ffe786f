/*
 * A disposable strategy driven by repeated Tick calls, declared alongside a flags result enum.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    public interface ISynchronizationStrategy : IDisposable
    {
        [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
        void Tick();
    }

    /// <summary>
    /// The flags combine bitwise, so None | Bounds equals Bounds.
    /// </summary>
    [Flags]
    public enum SynchronizationResult
    {
        None = 0,
        Bounds = 1
        // Must be a power of 2.
    }
}
