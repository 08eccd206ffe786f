/*
 * Exposes timer ticks as an observable stream of increasing counts.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Services
{
    public interface ISyncronizationTimer
    {
        IObservable<long> Ticks { get; }
    }
}
