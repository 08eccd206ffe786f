/*
 * Tracks open PowerPoint presentations as augmented wrappers kept in step with the core
 * collection. The core collection is reached through a delegate, so each use gets the current
 * instance. The synced collection calls WrapPresentation for each new core presentation; wrapping
 * succeeds only when the presentation's Name can be read, otherwise a BrokenPresentation
 * placeholder is stored. The constructor runs an initial sync whose result is discarded, so
 * presentations already open at construction never raise Inserted. Later syncs and explicit
 * removals, in the partial Commands part, raise Inserted and Removed through the two event
 * sources.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office;
using Dratanor.Office.Augmentation.Services;
using Dratanor.PowerPoint.Augmentation.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using ICorePresentation = Dratanor.PowerPoint.IPresentation;
using ICorePresentationCollection = Dratanor.PowerPoint.IPresentationCollection;

namespace Dratanor.PowerPoint.Augmentation
{
    public partial class PresentationCollection : IPresentationCollection
    {
        /// <summary>
        /// Maps each core presentation to its wrapper and performs the diff used by Synchronize.
        /// </summary>
        private readonly SyncedCollection<ICorePresentation, IPresentation> _collection;
        private readonly Func<ICorePresentationCollection> _corePresentations;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly IMachineIdentification _machineIdentification;
        private readonly IWin32Api _win32Api;

        private EventSource<IPresentationCollection, DataEventArgs<IPresentation>> _inserted;
        private EventSource<IPresentationCollection, DataEventArgs<IPresentation>> _removed;

        internal PresentationCollection(Func<ICorePresentationCollection> corePresentations, IDispatcherGuard dispatcherGuard, IWin32Api win32Api, IMachineIdentification machineIdentification)
        {
            _corePresentations = corePresentations;
            // The three services are required, because each real Presentation wrapper receives
            // them.
            _dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
            _win32Api = win32Api ?? throw new ArgumentNullException(nameof(win32Api));
            _machineIdentification = machineIdentification ?? throw new ArgumentNullException(nameof(machineIdentification));

            _collection = new SyncedCollection<ICorePresentation, IPresentation>(_corePresentations, WrapPresentation);
            // Fills the collection before any handler can subscribe. No events are raised for this
            // first batch.
            _collection.SyncWithCore();
        }

        /// <summary>
        /// The delegate is invoked on every access rather than stored.
        /// </summary>
        internal ICorePresentationCollection CorePresentationCollection => _corePresentations();

        public int Count => _collection.Count;

        public IEvent<IPresentationCollection, DataEventArgs<IPresentation>> Inserted => _inserted.Get();

        public IEvent<IPresentationCollection, DataEventArgs<IPresentation>> Removed => _removed.Get();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void OnInsertPresentation(IPresentation presentation)
        {
            _inserted.Raise(this, new DataEventArgs<IPresentation>(presentation));
        }

        private void OnRemovePresentation(IPresentation presentation)
        {
            _removed.Raise(this, new DataEventArgs<IPresentation>(presentation));
        }

        /// <summary>
        /// Reading Name works as a probe: any exception, not only a specific type, makes the entry
        /// a BrokenPresentation instead of a usable Presentation.
        /// </summary>
        private IPresentation WrapPresentation(ICorePresentation corePresentation)
        {
            //Reading the name throws if the presentation is broken...
            try
            {
                string _ = corePresentation.Name;

                return new Presentation(corePresentation, _dispatcherGuard, _win32Api, _machineIdentification);
            }
            catch
            {
                return new BrokenPresentation(corePresentation);
            }
        }
    }
}
