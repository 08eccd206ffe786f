/*
 * Keeps augmented DocumentWindow wrappers matched to a presentation's core window collection,
 * which is reached through a delegate instead of a stored reference. A SyncedCollection builds one
 * wrapper per core window, passing in the presentation, dispatcher guard and Win32 API given to
 * the constructor. Synchronize compares the wrappers with the core windows and raises Removed,
 * then Inserted, for the differences. AddExplicit registers a single core window at once and
 * raises Inserted. Windows that are removed are disposed after their event, and Dispose disposes
 * every wrapper still held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dratanor.Events;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Services;
using Dratanor.PowerPoint;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
	internal class DocumentWindowCollection : IDocumentWindowCollectionInternal
	{
		private readonly SyncedCollection<PowerPoint.IDocumentWindow, DocumentWindow>	_collection;
		private readonly IDispatcherGuard                                   _dispatcherGuard;
		private readonly Presentation                                       _presentation;
		/// <summary>
		/// Kept as a delegate, so CoreDocumentWindowCollection invokes it on each read instead of
		/// keeping one result.
		/// </summary>
		private readonly Func<PowerPoint.IDocumentWindowCollection>                    _coreDocumentWindows;
		private          EventSource<IDocumentWindowCollection, DataEventArgs<IDocumentWindow>> _inserted;
		private          EventSource<IDocumentWindowCollection, DataEventArgs<IDocumentWindow>> _removed;

		internal DocumentWindowCollection(Presentation presentation, Func<PowerPoint.IDocumentWindowCollection> coreDocumentWindows, IDispatcherGuard dispatcherGuard, IWin32Api win32Api)
		{
			_presentation   = presentation ?? throw new ArgumentNullException(nameof(presentation));
			_coreDocumentWindows = coreDocumentWindows;
			_dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
			_collection     = new SyncedCollection<PowerPoint.IDocumentWindow, DocumentWindow>(_coreDocumentWindows,
			                                                                        s => new DocumentWindow(presentation, s, _dispatcherGuard, win32Api));
		}

		internal PowerPoint.IDocumentWindowCollection CoreDocumentWindowCollection => _coreDocumentWindows();

		public int Count => _collection.Count;

		public IEvent<IDocumentWindowCollection, DataEventArgs<IDocumentWindow>> Inserted => _inserted.Get();

		public IEvent<IDocumentWindowCollection, DataEventArgs<IDocumentWindow>> Removed => _removed.Get();


        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnInsertedWindow(IDocumentWindow window) {
            _inserted.Raise(this, new DataEventArgs<IDocumentWindow>(window));
        }

        private void OnRemovedWindow(DocumentWindow window) {
            // The event is raised before Dispose so handlers still receive a usable window; after
            // this call the wrapper must not be used.
            _removed.Raise(this, new DataEventArgs<IDocumentWindow>(window));
            window.Dispose();
        }

		internal DocumentWindow AddExplicit(PowerPoint.IDocumentWindow coreWindow)
		{
			// The wrapper is registered before Inserted is raised, so a handler that enumerates
			// this collection already finds it.
			var window = _collection.AddExplicit(coreWindow);
			
			OnInsertedWindow(window);
			
			return window;
		}
		public void Dispose()
		{
			foreach (var window in _collection)
			{
				window.Dispose();
			}
		}

		/// <summary>
		///		Give the augmented version of the Core window, or null if not found.
		/// </summary>
		internal DocumentWindow GetAugmented(PowerPoint.IDocumentWindow documentWindow)
		{
			return _collection.GetForCore(documentWindow);
		}

		public IEnumerator<IDocumentWindow> GetEnumerator()
		{
			foreach (var window in _collection)
			{
				yield return window;
			}
		}

		internal IEnumerable<DocumentWindow> GetWindows() {
			foreach (var window in _collection) {
				yield return window;
			}
		}

		public void Synchronize() {
		    // Removals are reported and their wrappers disposed before any additions are
		    // announced.
		    var (added, removed, orderChanged) = _collection.SyncWithCore();

		    foreach(var window in removed) {
		        OnRemovedWindow(window);
		    }

		    foreach(var window in added) {
		        OnInsertedWindow(window);
		    }
		}

    }
}
