/*
 * Wraps a COM ChartGroups collection as IChartGroup objects through a ComSnapshotCollection. The
 * snapshot collection gets three callbacks. WrapGroup turns a COM group into a wrapper that shares
 * this collection's IComRelease and IDispatcherGuard. GetCount reads the live COM count, and
 * GetItem fetches one COM group by index. Item and enumeration both go through the snapshot
 * collection, and Dispose disposes it before releasing the COM collection.
 */
using Dratanor.Office;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.PowerPoint {
    internal sealed class ChartGroups : IChartGroups, IDisposable {
        private readonly Microsoft.Office.Interop.PowerPoint.ChartGroups _com_chartGroups;
        private readonly Office.InteropServices.IComRelease _comRelease;

        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly Foundation.InterlockedBoolean _isDisposed = new Foundation.InterlockedBoolean(false);

        private readonly ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.ChartGroup, Dratanor.PowerPoint.ChartGroup>
            _snapshotCollection;

        public ChartGroups(Microsoft.Office.Interop.PowerPoint.ChartGroups com_chartGroups, Office.InteropServices.IComRelease comRelease,
            IDispatcherGuard dispatcherGuard) {
            _com_chartGroups = com_chartGroups;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            _snapshotCollection = new ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.ChartGroup, Dratanor.PowerPoint.ChartGroup>(
                com_group => WrapGroup(com_group),
                () => GetCount(),
                comIndex => GetItem(comIndex));
        }

        public Int32 Count {
            get {
                try {
                    return _com_chartGroups.Count;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// This is the unwrapped count handed to the snapshot collection; Count, by contrast,
        /// converts COM failures through ExceptionWrapper.
        /// </summary>
        private Int32 GetCount() {
            return _com_chartGroups.Count;
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// The index is handed to COM unchanged; no offset is applied here or in Item.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.ChartGroup GetItem(Int32 index) {
            return _com_chartGroups.Item(index);
        }

        private Dratanor.PowerPoint.ChartGroup WrapGroup(Microsoft.Office.Interop.PowerPoint.ChartGroup com_group) {
            return new Dratanor.PowerPoint.ChartGroup(com_group, _comRelease, _dispatcherGuard);
        }

        public void Dispose() {
            // The dispatcher check runs on every call; a true result from CompareExchangeTo(true)
            // stops the method before anything is disposed.
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true)) {
                return;
            }
            // The snapshot collection is disposed before the COM collection it reads from is
            // released.
            _snapshotCollection.Dispose();
            _comRelease.IfComObjectThenRelease(_com_chartGroups);
        }

        public IEnumerator<IChartGroup> GetEnumerator() {
            return _snapshotCollection.GetEnumerator();
        }

        public IChartGroup Item(Int32 index) {
            try {
                // Any exception from GetByIndex is rethrown through ExceptionWrapper.
                return _snapshotCollection.GetByIndex(index);
            } catch (Exception ex) {
                throw ExceptionWrapper.WrapException(ex);
            }
        }
    }
}
