/*
 * Emits a worker composition whenever the active presentation's edit state changes, following the
 * active window. The stream starts from the current active window and maps each window to its
 * document window's presentation. It then switches to that presentation's edit state events and
 * resolves each state to the full or the reduced composition.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    /// <summary>
    /// Provides a default source for changes to application active window and the document windows presentation.
    /// </summary>
    internal sealed class DefaultSynchronizationWorkerCollectionSource : ISynchronizationWorkerCollectionSource
    {
        private readonly IApplication _application;

        public DefaultSynchronizationWorkerCollectionSource(
            IApplication application)
        {
            _application = application;
        }

        /// <summary>
        /// Each access builds a new pipeline, and StartWith captures ActiveWindow at that moment.
        /// Switch drops the previous presentation's events once a new window yields a presentation.
        /// </summary>
        public IObservable<ICompositionItemCollection> SynchronizationWorkers =>
            EventObservable.From(_application.ActiveWindowChanged)
                .Select(x => x.Value)
                .StartWith(_application.ActiveWindow)
                .ExceptNulls()
                .Select(x => x.DocumentWindow)
                .ExceptNulls()
                .Select(x => x.Presentation)
                .Select(x => x.PresentationEditStateChanged)
                .Switch()
                .Select(ResolveWorkers);

        /// <summary>
        /// ReadOnlyRecommended, Final and ReadOnly get the reduced set; every other state gets
        /// the full one.
        /// </summary>
        private ICompositionItemCollection ResolveWorkers(PresentationEditState editState)
        {
            // A new collection per state change means new worker instances, since each collection
            // constructs its own.
            return editState switch
            {
                PresentationEditState.ReadOnlyRecommended => new ReadOnlyCompositionItemCollection(),
                PresentationEditState.Final => new ReadOnlyCompositionItemCollection(),
                PresentationEditState.ReadOnly => new ReadOnlyCompositionItemCollection(),
                _ => new DefaultCompositionItemCollection()
            };
        }
    }
}
