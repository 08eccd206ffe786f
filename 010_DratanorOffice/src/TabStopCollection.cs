/*
 * Presents Office's tab-stop collection as ITabStopCollection. Count reads the COM collection
 * directly, while indexing and enumeration go through a ComSnapshotCollection built from three
 * delegates. GetCount and GetItem read the COM collection, and WrapTabStop turns each COM tab stop
 * into an Office.TabStop2 that shares this object's IComRelease and dispatcher guard. Dispose
 * releases the COM collection and then disposes the snapshot collection.
 */
using Dratanor.Foundation;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Core;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.Office
{
    internal sealed class TabStopCollection : ITabStopCollection, IDisposable
    {
        readonly TabStops2 _com_tabStops;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        readonly ComSnapshotCollection<Microsoft.Office.Core.TabStop2, Office.TabStop2> _snapshotCollection;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public TabStopCollection(TabStops2 com_tabStops, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_tabStops = com_tabStops;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // The snapshot calls back into GetCount, GetItem and WrapTabStop, so all three depend
            // on _com_tabStops, which is not null-checked here.
            _snapshotCollection = new ComSnapshotCollection<Microsoft.Office.Core.TabStop2, Office.TabStop2>(
                WrapTabStop,
                GetCount,
                GetItem);
        }

        public int Count
        {
            get
            {
                try
                {
                    // Read live from COM, not from the snapshot.
                    return _com_tabStops.Count;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public ITabStop this[int index]
        {
            get
            {
                try
                {
                    // The public indexer passes failures through ExceptionWrapper. The internal
                    // GetByIndex below returns the same element without that wrapping.
                    return _snapshotCollection.GetByIndex(index);
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        int GetCount()
        {
            return _com_tabStops.Count;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        Microsoft.Office.Core.TabStop2 GetItem(int index)
        {
            // The index goes unchanged to the COM Item method, so it uses whatever base Office
            // expects.
            return _com_tabStops.Item(index);
        }

        Office.TabStop2 WrapTabStop(Microsoft.Office.Core.TabStop2 com_tabStop)
        {
            return new Office.TabStop2(com_tabStop, _comRelease, _dispatcherGuard);
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            // The COM collection is released before the snapshot collection is disposed.
            _comRelease.IfComObjectThenRelease(_com_tabStops);
            _snapshotCollection.Dispose();
        }

        /// <summary>
        /// Gives internal callers the concrete Office.TabStop2 instead of ITabStop, with exceptions
        /// left unwrapped.
        /// </summary>
        internal Office.TabStop2 GetByIndex(int zIndex)
        {
            return _snapshotCollection.GetByIndex(zIndex);
        }

        public IEnumerator<ITabStop> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }

        internal Office.TabStop2 GetWrapped(Microsoft.Office.Core.TabStop2 com_tabStop, out bool captured)
        {
            return _snapshotCollection.GetWrapped(com_tabStop, out captured);
        }
    }
}
