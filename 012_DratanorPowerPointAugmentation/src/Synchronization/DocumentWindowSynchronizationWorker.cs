/*
 * Synchronizes the active document window itself. It is the first item in both the default and
 * read-only compositions, so every cycle starts here.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal sealed class DocumentWindowSynchronizationWorker : ISynchronizationWorker
    {
        #region Public Methods

        /// <summary>
        /// Implemented explicitly, so it is reachable only through ISynchronizationWorker.
        /// </summary>
        SynchronizationTickResult ISynchronizationWorker.Tick( IApplicationWindowInternal window )
        {
            var documentWindow = window.DocumentWindow;

            if( documentWindow == null )
            {
                return SynchronizationTickResult.None;
            }
            try
            {
                documentWindow.Synchronize();
            }
            catch( Office.Exceptions.InvalidObjectException )
            {
                throw new PriorOutOfSyncException();
            }

            return SynchronizationTickResult.Single;
        }

        #endregion Public Methods
    }
}
