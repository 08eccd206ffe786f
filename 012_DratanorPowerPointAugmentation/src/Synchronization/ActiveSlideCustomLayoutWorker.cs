using System;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    /// <summary>
    /// Provides a worker that will synchronize the custom layout of the active slide as well as the first background fill color.
    /// </summary>
    internal sealed class ActiveSlideCustomLayoutWorker : ISynchronizationWorker
    {
        #region Public Methods

        /// <summary>
        /// Returns None when there is no document window or active slide, so the strategy moves on
        /// after one tick.
        /// </summary>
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

            // Layout, background and theme are synced in this order; a stale object anywhere
            // aborts the rest.
            try
            {
                slide.SynchronizeCustomLayout();
                slide.SynchronizeBackgroundColor();
                slide.CustomLayout.SlideMaster.SynchronizeTheme();
            }
            catch (Office.Exceptions.InvalidObjectException)
            {
                // Tells CompositionStrategy to restart from the first worker, which resyncs the
                // document window first.
                throw new PriorOutOfSyncException();
            }

            return SynchronizationTickResult.Single;
        }

        #endregion Public Methods
    }
}
