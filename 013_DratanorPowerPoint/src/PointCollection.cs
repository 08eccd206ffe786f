/*
 * Presents a PowerPoint COM Points collection as an IPointCollection. Item looks up wrappers
 * through a ComSnapshotCollection built with WrapPoint, GetCount and GetItem, while Count reads
 * COM directly; both wrap exceptions through ExceptionWrapper. Dispose releases the COM collection
 * and then disposes the snapshot.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class PointCollection : IPointCollection, System.IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.Points _com_points;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Point, Point> _snapshotCollection;

        public PointCollection(Microsoft.Office.Interop.PowerPoint.Points com_points, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_points = com_points ?? throw new System.ArgumentNullException("com_points");
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            // The snapshot calls back into GetCount and GetItem against _com_points when it needs
            // them; nothing is fetched here.
            _snapshotCollection = new ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Point, Point>(WrapPoint, GetCount, GetItem);
        }

        #region IPointCollection

        public int Count
        {
            get
            {
                try
                {
                    return _com_points.Count;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        private int GetCount()
        {
            return _com_points.Count;
        }

        private Microsoft.Office.Interop.PowerPoint.Point GetItem(int index)
        {
            // Uses the Item method of the COM Points collection rather than an indexer; the index
            // is passed through unchanged.
            return _com_points.Item(index);
        }

        private Point WrapPoint(Microsoft.Office.Interop.PowerPoint.Point com_point)
        {
            // Each point wrapper gets this collection's release service and dispatcher guard.
            return new Point(com_point, _comRelease, _dispatcherGuard);
        }

        #region IDisposable
        
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if(_isDisposed.CompareExchangeTo(true))
                return;

            // The COM collection is released before the snapshot is disposed.
            _comRelease.IfComObjectThenRelease(_com_points);
            _snapshotCollection.Dispose();
        }

        #endregion IDisposable

        // IPointCollection

        public IPoint Item(int index)
        {
            // Index range checks, if any, happen in GetByIndex or in COM; any exception from
            // either is wrapped here.
            try
            {
                return _snapshotCollection.GetByIndex(index);
            }
            catch(System.Exception x)
            {
                throw Office.ExceptionWrapper.WrapException(x);
            }
        }

        #endregion
    }
}
