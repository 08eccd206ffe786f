/*
 * Runs one worker per Tick against the application's active window, cycling through the current
 * composition in order. Each collection pushed by the source replaces the array and restarts at
 * its first item. An item stays current for min(RepetitionQuota, FullCycleCount) ticks, with at
 * least one tick. After that the next item takes over, wrapping to the first after the last.
 * Dispose ends the subscription.
 */
using System;
using System.Collections.Immutable;
using System.Reactive.Linq;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Logging;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal sealed class CompositionStrategy : ISynchronizationStrategy, IDisposable
    {
        private readonly Application _application;
        private readonly IDisposable _subscription;
        private readonly ISynchronizationWorkerCollectionSource _synchronizationWorkerCollectionSource;

        private ImmutableArray<ICompositionItem> _composition;
        /// <summary>
        /// Index of the current item, plus the count of ticks already spent on it; both are zeroed
        /// whenever the cycle restarts.
        /// </summary>
        private int _currentComposition;
        private int _currentRepeatIndex;

        public CompositionStrategy(
            Application application,
            ISynchronizationWorkerCollectionSource synchronizationWorkerCollectionSource)
        {
            _application = application;
            _synchronizationWorkerCollectionSource = synchronizationWorkerCollectionSource;
            _composition = ImmutableArray<ICompositionItem>.Empty;
            _subscription = synchronizationWorkerCollectionSource
                .SynchronizationWorkers
                .Subscribe(OnWorkerCollectionSourceChanged);
        }

        /// <summary>
        /// Moves to the next item once the tick count reaches maxRepetitions. Example: 3 keeps the
        /// item for three ticks, while 0 or 1 advances after one tick; past the last item the index
        /// wraps to 0.
        /// </summary>
        private void Increment(int maxRepetitions)
        {
            // increment the repeat index
            ++_currentRepeatIndex;

            // if the repeat index has reached the max repetitions...
            if (_currentRepeatIndex >= maxRepetitions)
            {
                // reset it
                _currentRepeatIndex = 0;

                // go to next composition item
                ++_currentComposition;

                // if we have reached the end of the collection...
                if (_currentComposition >= _composition.Length)
                {
                    // reset the current composition item index
                    _currentComposition = 0;
                }
            }
        }

        private void OnWorkerCollectionSourceChanged(ICompositionItemCollection collection)
        {
            // The indexes are zeroed together with the swap, so they cannot point past the end of
            // a shorter collection, such as two read-only items replacing nine default ones.
            Reset();
            _composition = collection.CompositionItems;
        }

        private void Reset()
        {
            _currentComposition = 0;
            _currentRepeatIndex = 0;
        }

        #region Public Methods

        public void Dispose()
        {
            _subscription.Dispose();
        }

        public void Tick()
        {
            var window = _application.ActiveWindow;

            if (window == null)
            {
                return;
            }

            var compositionItem = _composition[_currentComposition];

            SynchronizationTickResult cycle;
            try
            {
                cycle = compositionItem.Worker.Tick(window);
            }
            catch (PriorOutOfSyncException)
            {
                // PriorOutOfSyncException is absorbed: the next tick restarts from the first item.
                Reset();
                return;
            }
            catch
            {
                // Other exceptions also restart the cycle, then propagate to the caller.
                Reset();
                throw;
            }

            // Recomputed on every tick. Example: quota 5 with FullCycleCount 3 gives three ticks;
            // quota 1 with FullCycleCount 7 gives one; a None result, 0, advances after this tick.
            var repeatCount = Math.Min(compositionItem.RepetitionQuota, cycle.FullCycleCount);
            Increment(repeatCount);
        }

        #endregion Public Methods
    }
}
