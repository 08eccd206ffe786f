/*
 * Synchronizes the editable state of the active window's presentation. It appears only in the
 * read-only composition, next to the document window worker.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal sealed class PresentationSynchronizeEditableState : ISynchronizationWorker
    {
        SynchronizationTickResult ISynchronizationWorker.Tick( IApplicationWindowInternal window )
        {
            var documentWindow = window.DocumentWindow;

            if (documentWindow == null)
            {
                return SynchronizationTickResult.None;
            }

            var presentation = documentWindow.Presentation;

            try
            {
                presentation.SynchronizeEditableState();
            }
            catch( Office.Exceptions.InvalidObjectException )
            {
                // Stale objects become PriorOutOfSyncException, so the strategy restarts at the
                // first item.
                throw new PriorOutOfSyncException();
            }

            return SynchronizationTickResult.Single;
        }
    }
}
