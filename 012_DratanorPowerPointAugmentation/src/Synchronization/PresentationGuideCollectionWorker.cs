/*
 * Synchronizes the presentation's guide collection as a whole, and only when it is a
 * GuideCollection; GuideWorker later handles individual guides. Otherwise, or without a document
 * window, it reports None.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal sealed class PresentationGuideCollectionWorker : ISynchronizationWorker
    {
        SynchronizationTickResult ISynchronizationWorker.Tick( IApplicationWindowInternal window )
        {
            var documentWindow = window.DocumentWindow;

            if (documentWindow == null)
            {
                return SynchronizationTickResult.None;
            }
            if (!(documentWindow.Presentation.Guides is GuideCollection guides))
            {
                return SynchronizationTickResult.None;
            }

            guides.Synchronize();

            return SynchronizationTickResult.Single;
        }
    }
}
