/*
 * Exposes a PowerPoint COM Points collection as an IPointCollection. Item reads go through a
 * snapshot collection built from three delegates: one reads the live count, one fetches a COM
 * point by index, and one wraps that point in a Point that shares this object's release and
 * dispatcher helpers. Exceptions from Count and Item are rethrown through ExceptionWrapper.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using com = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
    internal sealed class PointsCollection : IPointCollection
    {
        readonly com.Points _com_points;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        /// <summary>
        /// Built once in the constructor. Item reads points only through it, and Dispose disposes
        /// it after releasing the COM collection.
        /// </summary>
        readonly ComSnapshotCollection<com.Point, Point> _snapshotCollection;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public PointsCollection(com.Points com_points, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_points = com_points ?? throw new ArgumentNullException("com_points");
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            _snapshotCollection = new ComSnapshotCollection<com.Point, Point>(WrapPoint, GetCount, GetItem);
        }

        public int Count
        {
            get
            {
                try
                {
                    return _com_points.Count;
                }
                catch (Exception exception)
                {
                    throw ExceptionWrapper.WrapException(exception);
                }
            }
        }

        /// <summary>
        /// Unlike Count, this leaves COM exceptions unwrapped; when it is reached through Item, the
        /// catch in Item wraps them.
        /// </summary>
        int GetCount() => _com_points.Count;

        com.Point GetItem(int index) => _com_points.Item(index);

        Point WrapPoint(com.Point com_point) => new Point(com_point, _comRelease, _dispatcherGuard);

        public void Dispose()
        {
            // Dispose is checked against the dispatcher first. The interlocked flag then lets only
            // the first call release the COM collection and the snapshot.
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _comRelease.IfComObjectThenRelease(_com_points);
            _snapshotCollection.Dispose();
        }

        public IPoint Item(int index)
        {
            try
            {
                return _snapshotCollection.GetByIndex(index);
            }
            catch (Exception exception)
            {
                throw ExceptionWrapper.WrapException(exception);
            }
        }
    }    
}
