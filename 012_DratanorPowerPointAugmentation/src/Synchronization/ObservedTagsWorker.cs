/*
 * Asks the active window's presentation to synchronize all its observed tags in one call. It
 * reports a FullCycleCount of 1, the same as Single.
 */
using Dratanor.Office.Exceptions;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    /// <summary>
    /// Provides a worker that will synchronize all tags observed by the presentation.
    /// </summary>
    internal sealed class ObservedTagsWorker : ISynchronizationWorker
    {
        SynchronizationTickResult ISynchronizationWorker.Tick( IApplicationWindowInternal window )
        {
            var documentWindow = window.DocumentWindow;

            if (documentWindow == null)
            {
                return SynchronizationTickResult.None;
            }
            try
            {
                documentWindow.Presentation.SynchronizeAllTags();
            }
            catch( InvalidObjectException )
            {
                // Stale objects surface as PriorOutOfSyncException, so the strategy restarts its
                // cycle.
                throw new PriorOutOfSyncException();
            }

            return new SynchronizationTickResult( 1 );
        }
    }
}
