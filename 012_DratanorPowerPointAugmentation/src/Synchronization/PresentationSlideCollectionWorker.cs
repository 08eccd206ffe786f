/*
 * Each tick resynchronizes the slide collection of the presentation in the application's document
 * window. It returns None when there is no document window and Single after a completed pass.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal sealed class PresentationSlideCollectionWorker : ISynchronizationWorker
    {
        SynchronizationTickResult ISynchronizationWorker.Tick(IApplicationWindowInternal window)
        {
            IDocumentWindowInternal documentWindow = window.DocumentWindow;
            if (documentWindow == null)
            {
                return SynchronizationTickResult.None;
            }

            IPresentationInternal presentation = documentWindow.Presentation;
            try
            {
                presentation.Slides.Synchronize();
            }
            catch (Office.Exceptions.InvalidObjectException)
            {
                // An invalid Office object is rethrown as this empty exception type, which the
                // shape workers below throw as well.
                throw new PriorOutOfSyncException();
            }

            return SynchronizationTickResult.Single;
        }
    }

    internal sealed class PriorOutOfSyncException : Exception 
    { 
    }
}
