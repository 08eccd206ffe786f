/*
 * Presents the data labels it is given as an enumerable collection of DataLabel wrappers. Count is
 * read live from COM, while Item and enumeration are served by a ComSnapshotCollection. The
 * snapshot is fed by GetCount, GetItem (which calls the COM Item method) and WrapDataLabel, and
 * every wrapper shares this collection's release helper and thread guard. Dispose runs once on the
 * guarded thread.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using OP = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
    [SuppressMessage(
        "Microsoft.Design",
        "CA1063:ImplementIDisposableCorrectly",
        Justification = "Sealed class with no inheritance")]
    internal sealed class DataLabelCollection : IDataLabelCollection, System.IDisposable
    {
        private readonly OP.DataLabels _com_dataLabels;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly ComSnapshotCollection<OP.DataLabel, DataLabel> _snapshotCollection;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public DataLabelCollection(
            OP.DataLabels com_dataLabels,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_dataLabels = com_dataLabels;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            _snapshotCollection = new ComSnapshotCollection<OP.DataLabel, DataLabel>(
                WrapDataLabel,
                GetCount,
                GetItem);
        }

        public int Count
        {
            get
            {
                try
                {
                    // Reads the live COM count rather than the snapshot, and rethrows failures
                    // through ExceptionWrapper.
                    return _com_dataLabels.Count;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// This snapshot callback reads the same COM count as Count but without exception wrapping.
        /// </summary>
        int GetCount()
        {
            return _com_dataLabels.Count;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        OP.DataLabel GetItem(int index)
        {
            // Calls the COM Item method, passing the index unchanged in whatever base the COM
            // collection uses.
            return _com_dataLabels.Item(index);
        }

        /// <summary>
        /// Each wrapper receives only the shared release helper and thread guard; no parent
        /// reference is passed.
        /// </summary>
        DataLabel WrapDataLabel(OP.DataLabel com_dataLabel)
        {
            return new DataLabel(com_dataLabel, _comRelease, _dispatcherGuard);
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            // The COM collection is released before the snapshot is disposed, which is the
            // opposite order from CustomLayoutCollection and DesignCollection.
            _comRelease.IfComObjectThenRelease(_com_dataLabels);
            _snapshotCollection.Dispose();
        }

        public IEnumerator<IDataLabel> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }

        /// <summary>
        /// Exposed as a method rather than an indexer. Any failure from the snapshot lookup is
        /// rethrown through ExceptionWrapper.
        /// </summary>
        public IDataLabel Item(int index)
        {
            try
            {
                return _snapshotCollection.GetByIndex(index);
            }
            catch (System.Exception ex)
            {
                throw ExceptionWrapper.WrapException(ex);
            }
        }
    }
}
