/*
 * Wraps a COM Axes collection as IAxis objects. AxisEnumerator finds axes by trying every
 * XlAxisType with every XlAxisGroup, and it keeps each lookup that neither throws
 * MemberNotAvailableException nor returns null. The snapshot collection uses that enumerator,
 * together with WrapAxis and GetCount, to build enumerations, while Item routes a single type and
 * group through an ItemGetter. Every wrapped axis receives the same IComRelease and
 * IDispatcherGuard as the collection. Dispose tears down the snapshot collection before releasing
 * the COM Axes.
 */
using Dratanor.Office;
using Dratanor.Office.Exceptions;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.PowerPoint {
    internal sealed class AxisEnumerator : IComSnapShotCollectionEnumeration<Microsoft.Office.Interop.PowerPoint.Axis> {
        private readonly Func<XlAxisType, XlAxisGroup, Microsoft.Office.Interop.PowerPoint.Axis> _getItemByEnum;

        public AxisEnumerator(Func<XlAxisType, XlAxisGroup, Microsoft.Office.Interop.PowerPoint.Axis> getItemByEnum) {
            _getItemByEnum = getItemByEnum;
        }

        /// <summary>
        /// This is a lazy iterator: each lookup happens only when the caller advances, in the order
        /// Enum.GetValues gives (ascending underlying value), with the type as the outer loop and
        /// the group as the inner loop.
        /// </summary>
        private IEnumerable<Microsoft.Office.Interop.PowerPoint.Axis> GetAsEnumerable() {
            foreach (XlAxisType axisType in Enum.GetValues(typeof(XlAxisType))) {
                foreach (XlAxisGroup axisGroup in Enum.GetValues(typeof(XlAxisGroup))) {
                    Microsoft.Office.Interop.PowerPoint.Axis axis = null;
                    try {
                        axis = _getItemByEnum(axisType, axisGroup);
                    } catch (MemberNotAvailableException) {
                        continue;
                    }

                    if (axis != null) {
                        yield return axis;
                    }
                }
            }
        }

        public IEnumerator<Microsoft.Office.Interop.PowerPoint.Axis> GetEnumerator() {
            return GetAsEnumerable().GetEnumerator();
        }
    }

    internal sealed class AxisCollection : IAxisCollection, IDisposable {
        private readonly AxisEnumerator _axisEnumerator;
        private readonly Axes _com_axes;
        private readonly Office.InteropServices.IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly Foundation.InterlockedBoolean _isDisposed = new Foundation.InterlockedBoolean(false);
        private readonly IndirectionGetterComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Axis, Dratanor.PowerPoint.Axis> _snapshotCollection;

        public AxisCollection(Axes com_axes, Office.InteropServices.IComRelease comRelease, IDispatcherGuard dispatcherGuard) {
            _com_axes = com_axes;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            // The lambda captures the constructor argument, which is the same object that is
            // stored in _com_axes.
            _axisEnumerator = new AxisEnumerator((axisType, axisGroup) => com_axes.Item(axisType, axisGroup));

            // The snapshot collection gets three callbacks: one wraps a COM axis, one reads the
            // live count, and one enumerates the existing axes.
            _snapshotCollection = new IndirectionGetterComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Axis, Dratanor.PowerPoint.Axis>(
                com_axis => WrapAxis(com_axis),
                () => GetCount(),
                _axisEnumerator);
        }

        public Int32 Count {
            get {
                try {
                    return _com_axes.Count;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// This is the unwrapped count handed to the snapshot collection; unlike Count, it lets COM
        /// exceptions through unchanged.
        /// </summary>
        private Int32 GetCount() {
            return _com_axes.Count;
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        private Dratanor.PowerPoint.Axis WrapAxis(Microsoft.Office.Interop.PowerPoint.Axis com_axis) {
            return new Dratanor.PowerPoint.Axis(com_axis, _comRelease, _dispatcherGuard);
        }

        public void Dispose() {
            _dispatcherGuard.CheckDispatcher();
            // The dispatcher check runs on every call, including repeated ones; when
            // CompareExchangeTo(true) returns true, nothing further is released.
            if (_isDisposed.CompareExchangeTo(true)) {
                return;
            }
            // The snapshot collection is disposed first, while the COM Axes that its items came
            // from is still held.
            _snapshotCollection.Dispose();
            _comRelease.IfComObjectThenRelease(_com_axes);
        }

        public IEnumerator<IAxis> GetEnumerator() {
            return _snapshotCollection.GetEnumerator();
        }

        public IAxis Item(AxisType axisType, AxisGroup axisGroup) {
            // Enum casts keep the underlying number: an AxisType with value 2 becomes the
            // XlAxisType with value 2, and the group is converted the same way.
            var itemGetter = new ItemGetter(
                _com_axes, (XlAxisType)axisType, (XlAxisGroup)axisGroup);

            try {
                return _snapshotCollection.GetByEnumValue(itemGetter);
            } catch (Exception ex) {
                throw ExceptionWrapper.WrapException(ex);
            }
        }

        /// <summary>
        /// Carries one type and group pair so that the snapshot collection can fetch that single
        /// axis on demand through Get.
        /// </summary>
        private sealed class ItemGetter : IComSnapshotCollectionItemGetter<Microsoft.Office.Interop.PowerPoint.Axis> {
            private readonly XlAxisGroup _axisGroup;
            private readonly XlAxisType _axisType;
            private readonly Axes _com_axes;

            public ItemGetter(Axes com_axes, XlAxisType axisType, XlAxisGroup axisGroup) {
                _com_axes = com_axes;
                _axisType = axisType;
                _axisGroup = axisGroup;
            }

            public Microsoft.Office.Interop.PowerPoint.Axis Get() {
                return _com_axes.Item(_axisType, _axisGroup);
            }
        }
    }
}
