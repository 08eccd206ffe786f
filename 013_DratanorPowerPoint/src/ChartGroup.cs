/*
 * Reads the gap width and overlap of a COM chart group as integers, converts any COM failure
 * through ExceptionWrapper, and releases the group on Dispose.
 */
using Dratanor.Office;
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace Dratanor.PowerPoint {
    internal sealed class ChartGroup : IChartGroup, IDisposable {
        private readonly Microsoft.Office.Interop.PowerPoint.ChartGroup _com_chartGroup;
        private readonly Office.InteropServices.IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly Foundation.InterlockedBoolean _isDisposed = new Foundation.InterlockedBoolean(false);

        public ChartGroup(Microsoft.Office.Interop.PowerPoint.ChartGroup com_chartGroup, Office.InteropServices.IComRelease comRelease,
            IDispatcherGuard dispatcherGuard) {
            _com_chartGroup = com_chartGroup;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public Int32 GapWidth {
            get {
                try {
                    // The value is read live from COM on every access; nothing is cached.
                    return _com_chartGroup.GapWidth;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public Int32 Overlap {
            get {
                try {
                    // The value is passed through as COM returns it, with no range check.
                    return _com_chartGroup.Overlap;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose() {
            // The dispatcher check runs before the disposed flag, so repeated calls are checked
            // too; when CompareExchangeTo(true) returns true, the COM group is not released again.
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true)) {
                return;
            }
            _comRelease.IfComObjectThenRelease(_com_chartGroup);
        }
    }
}
