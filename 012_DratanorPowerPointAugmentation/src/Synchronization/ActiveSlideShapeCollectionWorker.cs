/*
 * Synchronizes the shape collection of the active slide in the active document window, once per
 * tick. Without a document window or an active slide it does nothing and reports None, so the
 * strategy moves on after this tick.
 */
using System;
using Dratanor.Office.Exceptions;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    /// <summary>
    /// Provides a worker that will begin synchronizing the shape collection of the active slide.
    /// </summary>
    internal sealed class ActiveSlideShapeCollectionWorker : ISynchronizationWorker
    {
        #region Public Methods

        public SynchronizationTickResult Tick(IApplicationWindowInternal window)
        {
            var documentWindow = window.DocumentWindow;

            if (documentWindow == null)
            {
                return SynchronizationTickResult.None;
            }

            var slide = documentWindow.ActiveSlide;

            if (slide == null)
            {
                return SynchronizationTickResult.None;
            }

            try
            {
                slide.Shapes.Synchronize();
            }
            catch( InvalidObjectException )
            {
                // An invalid object means state synchronized earlier is stale.
                // PriorOutOfSyncException makes the strategy restart from its first worker.
                throw new PriorOutOfSyncException();
            }
            
            return SynchronizationTickResult.Single;
        }

        #endregion Public Methods
    }
}
