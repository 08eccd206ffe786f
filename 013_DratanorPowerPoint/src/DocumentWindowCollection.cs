/*
 * Presents a presentation's COM DocumentWindows as a collection of DocumentWindow wrappers. A
 * ComSnapshotCollection does the wrapping: it is given Wrap to build a wrapper, GetCount for the
 * live count and GetItem to fetch a raw COM window. The indexer, both enumerators and GetWrapped
 * all go through it. Count reads the COM collection directly, and failures from Count and the
 * indexer are rethrown through ExceptionWrapper.WrapException. Dispose releases the COM collection
 * and then disposes the snapshot collection.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Dratanor.PowerPoint
{
    internal sealed class DocumentWindowCollection : IDocumentWindowCollection, IEnumerable<DocumentWindow>, IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.DocumentWindows _com_documentWindows;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly Presentation _presentation;
        private readonly ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.DocumentWindow, DocumentWindow> _snapshotCollection;

        internal DocumentWindowCollection(
            Presentation presentation,
            Microsoft.Office.Interop.PowerPoint.DocumentWindows com_documentWindows,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            _com_documentWindows = com_documentWindows ?? throw new ArgumentNullException(nameof(com_documentWindows));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // The method groups tie the snapshot collection to this instance's COM collection,
            // presentation and helpers, so every wrapper it creates shares the same release and
            // dispatcher objects.
            _snapshotCollection = new ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.DocumentWindow, DocumentWindow>(
                Wrap,
                GetCount,
                GetItem);
        }

        /// <inheritdoc />
        public int Count
        {
            get
            {
                try
                {
                    return _com_documentWindows.Count;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <inheritdoc />
        public IDocumentWindow this[int index]
        {
            get
            {
                try
                {
                    // Unlike Count, the item comes from the snapshot collection, which fetches it
                    // with GetItem and wraps it with Wrap.
                    return _snapshotCollection.GetByIndex(index);
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        [DebuggerStepThrough]
        private int GetCount() => _com_documentWindows.Count;

        [DebuggerStepThrough]
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        [DebuggerStepThrough]
        IEnumerator<IDocumentWindow> IEnumerable<IDocumentWindow>.GetEnumerator()
        {
            // This interface enumerator checks the dispatcher before handing out the snapshot
            // enumerator; the public GetEnumerator below makes no such check.
            _dispatcherGuard.CheckDispatcher();
            return _snapshotCollection.GetEnumerator();
        }

        private Microsoft.Office.Interop.PowerPoint.DocumentWindow GetItem(int index)
        {
            return _com_documentWindows[index];
        }

        /// <summary>
        /// Every wrapper built here gets this collection's presentation, so each window's
        /// Presentation points back to the same owner.
        /// </summary>
        private DocumentWindow Wrap(
            Microsoft.Office.Interop.PowerPoint.DocumentWindow com_documentWindow)
        {
            return new DocumentWindow(com_documentWindow, _presentation, _comRelease, _dispatcherGuard);
        }

        /// <summary>
        /// If you want to guarantee success you MUST call this method from the thread service owner thread (the thread on which Service::Initialize was called).
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_documentWindows);
            _snapshotCollection.Dispose();
        }

        /// <summary>
        /// Returns the snapshot enumerator typed as DocumentWindow; the non-generic
        /// IEnumerable.GetEnumerator resolves to this method.
        /// </summary>
        public IEnumerator<DocumentWindow> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }

        /// <summary>
        /// Returns the wrapper the snapshot collection holds or builds for a raw COM window; when
        /// captured comes back false the caller still owns com_documentWindow and must release it,
        /// as ActivePane does with panes.
        /// </summary>
        internal DocumentWindow GetWrapped(
            Microsoft.Office.Interop.PowerPoint.DocumentWindow com_documentWindow,
            out bool captured)
        {
            return _snapshotCollection.GetWrapped(com_documentWindow, out captured);
        }
    }
}
