/*
 * Exposes the position and size of a COM chart area as read-only doubles. Each read goes straight
 * to COM, and failures are converted by ExceptionWrapper. Dispose releases the COM object through
 * IComRelease.
 */
using Dratanor.Office;
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace Dratanor.PowerPoint {
    internal sealed class ChartArea : IChartArea, IDisposable {
        private readonly Microsoft.Office.Interop.PowerPoint.ChartArea _com_chartArea;
        private readonly Office.InteropServices.IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly Foundation.InterlockedBoolean _isDisposed = new Foundation.InterlockedBoolean(false);

        public ChartArea(Microsoft.Office.Interop.PowerPoint.ChartArea com_chartArea, Office.InteropServices.IComRelease comRelease,
            IDispatcherGuard dispatcherGuard) {
            // This argument is stored without a null check, so a null argument surfaces on the
            // first property read as a wrapped exception.
            _com_chartArea = com_chartArea;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public Double Height {
            get {
                try {
                    // Nothing is cached: every read asks COM again, so the values follow changes
                    // made to the chart.
                    return _com_chartArea.Height;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public Double Left {
            get {
                try {
                    return _com_chartArea.Left;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public Double Top {
            get {
                try {
                    return _com_chartArea.Top;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public Double Width {
            get {
                try {
                    return _com_chartArea.Width;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose() {
            // The check runs on every call; when CompareExchangeTo(true) returns true, the release
            // is skipped.
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true)) {
                return;
            }
            _comRelease.IfComObjectThenRelease(_com_chartArea);
        }
    }
}
