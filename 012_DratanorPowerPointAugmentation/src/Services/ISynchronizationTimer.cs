/*
 * Service that exposes timer ticks as an observable sequence of long values.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Services
{
    public interface ISynchronizationTimer
    {
        IObservable<long> Ticks { get; }
    }
}
