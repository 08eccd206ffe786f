/*
 * Synchronizes the presentation's guides round robin, one guide per tick, remembering its place in
 * _currentIndex. When the current guide reports changed bounds, the other Guide entries are
 * synchronized at once. It reports the guide count as FullCycleCount, so the strategy keeps it for
 * at most that many ticks, capped by its quota.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    /// <summary>
    /// Provides a worker that will synchronize all guides in the document window.
    /// </summary>
    internal sealed class GuideWorker : ISynchronizationWorker
    {
        #region Private Fields

        /// <summary>
        /// Persists between ticks. A fresh worker, built with each new composition collection,
        /// starts at 0.
        /// </summary>
        private int _currentIndex;

        #endregion Private Fields

        #region Private Methods

        /// <summary>
        /// Skips the current index, already synchronized by Tick, and any entry that is not a
        /// Guide.
        /// </summary>
        private void SynchronizeAll(ImmutableArray<IGuide> guides)
        {
            // synchronize except current
            for (var index = 0; index < guides.Length; index++)
            {
                if (index != _currentIndex && guides[index] is Guide guide)
                {
                    guide.Synchronize();
                }
            }
        }

        #endregion Private Methods

        #region Public Methods

        SynchronizationTickResult ISynchronizationWorker.Tick( IApplicationWindowInternal window )
        {
            var documentWindow = window.DocumentWindow;

            if (documentWindow == null)
            {
                return SynchronizationTickResult.None;
            }

            if (!(documentWindow.Presentation.Guides is GuideCollection collection))
            {
                return SynchronizationTickResult.None;
            }

            var guides = collection.ToImmutableArray();

            if (guides.Length == 0)
            {
                return SynchronizationTickResult.None;
            }

            // if we're now over the item count...
            if (guides.Length <= _currentIndex)
            {
                // then reset the index
                _currentIndex = 0;
            }

            // By here the index is in range: an index left past the end after guides were removed,
            // such as 4 with 2 guides, was reset to 0.
            var guide = guides[ _currentIndex ];

            try
            {
                // synchronize the current guide and check if the bounds were synchronized
                if (guide is Guide gg && gg.Synchronize().HasFlag(SynchronizationResult.Bounds))
                {
                    // then synchronize all
                    SynchronizeAll( guides );
                }
            }
            catch( Office.Exceptions.InvalidObjectException )
            {
                throw new PriorOutOfSyncException();
            }

            // Reached only on success, so a guide that threw is retried at this worker's next
            // turn.
            _currentIndex++;

            return new SynchronizationTickResult( guides.Length );
        }

        #endregion Public Methods
    }
}
