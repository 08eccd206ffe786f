/*
 * Publishes successive sets of composition items as an observable sequence.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal interface ISynchronizationWorkerCollectionSource
    {
        IObservable<ICompositionItemCollection> SynchronizationWorkers { get; }
    }
}
