/*
 * Presents a PowerPoint COM Panes collection as an IPaneCollection of Pane wrappers. Indexing,
 * enumeration and lookup of a wrapper by COM pane all go through a ComSnapshotCollection, which is
 * given WrapPane to build wrappers, GetCount for the size and GetItem to fetch a COM item by
 * index. Count alone goes straight to COM. Dispose releases the COM collection and then disposes
 * the snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class PaneCollection : IPaneCollection
    {
        private readonly Microsoft.Office.Interop.PowerPoint.Panes _com_panes;
        private readonly IComRelease                               _comRelease;
        private readonly IDispatcherGuard                          _dispatcherGuard;
        private readonly DocumentWindow                            _documentWindow;
        private readonly InterlockedBoolean                        _isDisposed        = new InterlockedBoolean(false);
        private readonly ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Pane, Pane> _snapshotCollection;

        public PaneCollection(DocumentWindow documentWindow, Microsoft.Office.Interop.PowerPoint.Panes com_panes, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _documentWindow = documentWindow ?? throw new System.ArgumentNullException("documentWindow");
            _com_panes = com_panes ?? throw new System.ArgumentNullException("com_panes");
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            // Method groups are passed, so GetCount and GetItem run against _com_panes whenever
            // the snapshot calls them, not now.
            _snapshotCollection = new ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Pane, Pane>(WrapPane, GetCount, GetItem);
        }

        #region IEnumerable

        public int Count
        {
            get
            {
                try
                {
                    return _com_panes.Count;
                }
                catch(System.Exception x)
                {
                    throw ExceptionWrapper.WrapException(x);
                }
            }
        }

        /// <summary>
        /// Unlike Count, this has no exception wrapping; errors from it reach whichever snapshot
        /// call triggered it.
        /// </summary>
        private int GetCount()
        {
            return _com_panes.Count;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion // IEnumerable

        #region IPaneCollection

        IPane IPaneCollection.Get(int oIndex)
        {
            try
            {
                // The index is passed on unchanged; its base and range are whatever the snapshot
                // and the COM indexer accept, and any failure is wrapped.
                return _snapshotCollection.GetByIndex(oIndex);
            }
            catch(System.Exception x)
            {
                throw ExceptionWrapper.WrapException(x);
            }
        }

        #endregion IPaneCollection

        private Microsoft.Office.Interop.PowerPoint.Pane GetItem(int index)
        {
            return _com_panes[index];
        }

        private Pane WrapPane(Microsoft.Office.Interop.PowerPoint.Pane com_pane)
        {
            // Every pane wrapper is tied to the same document window, release service and
            // dispatcher guard as this collection.
            return new Pane(com_pane, _documentWindow, _comRelease, _dispatcherGuard);
        }

        #region IDisposable

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if(_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_panes);
            _snapshotCollection.Dispose();
        }

        #endregion

        public IEnumerator<IPane> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }

        /// <summary>
        /// Maps a COM pane the caller already holds to this collection's wrapper; captured is set
        /// by the snapshot and returned as is.
        /// </summary>
        internal Pane GetWrapped(Microsoft.Office.Interop.PowerPoint.Pane com_pane, out bool captured)
        {
            return _snapshotCollection.GetWrapped(com_pane, out captured);
        }
    }
}
