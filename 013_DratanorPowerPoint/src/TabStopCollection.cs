/*
 * Presents a COM TabStops2 collection as an ITabStopCollection of TabStop2 wrappers. Lookups and
 * enumeration go through a ComSnapshotCollection built from three delegates: GetCount and GetItem
 * read the live COM collection, and WrapTabStop turns each COM tab stop into a TabStop2 that
 * shares this object's services. Count skips the snapshot and asks COM directly. Dispose releases
 * the COM collection and then disposes the snapshot collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class TabStopCollection : ITabStopCollection
    {
        private readonly Microsoft.Office.Core.TabStops2 _com_tabStops;
        private readonly ISharedServices _services;
        private readonly ComSnapshotCollection<Microsoft.Office.Core.TabStop2, TabStop2> _snapshotCollection;

        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        /// <summary>
        /// The snapshot collection receives method-group delegates bound to this instance, so its
        /// calls read the COM collection held here.
        /// </summary>
        public TabStopCollection(Microsoft.Office.Core.TabStops2 com_tabStops, ISharedServices services)
        {
            _services = services ?? throw new ArgumentNullException(nameof(services));
            _com_tabStops = com_tabStops;
            _snapshotCollection =
                new ComSnapshotCollection<Microsoft.Office.Core.TabStop2, TabStop2>(WrapTabStop, GetCount, GetItem);
        }

        public int Count
        {
            get
            {
                try
                {
                    return _com_tabStops.Count;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// The index goes unchanged to the snapshot collection, and any failure there, including
        /// one from GetItem, is wrapped.
        /// </summary>
        public ITabStop this[int index]
        {
            get
            {
                try
                {
                    return _snapshotCollection.GetByIndex(index);
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// A helper used by the snapshot collection, with no wrapping of its own; an exception
        /// thrown here reaches the caller through whichever snapshot method invoked it.
        /// </summary>
        private int GetCount()
        {
            return _com_tabStops.Count;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private Microsoft.Office.Core.TabStop2 GetItem(int index)
        {
            return _com_tabStops.Item(index);
        }

        private TabStop2 WrapTabStop(Microsoft.Office.Core.TabStop2 com_tabStop)
        {
            return new TabStop2(com_tabStop, _services);
        }

        public void Dispose()
        {
            _services.DispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            Marshal.IfComObjectThenRelease(_com_tabStops);
            _snapshotCollection.Dispose();
        }

        internal TabStop2 GetByIndex(int zIndex)
        {
            return _snapshotCollection.GetByIndex(zIndex);
        }

        public IEnumerator<ITabStop> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }

        /// <summary>
        /// Forwards to the snapshot collection and reports through captured whatever that
        /// collection returns for the given COM tab stop.
        /// </summary>
        internal TabStop2 GetWrapped(Microsoft.Office.Core.TabStop2 com_tabStop, out bool captured)
        {
            return _snapshotCollection.GetWrapped(com_tabStop, out captured);
        }
    }
}
