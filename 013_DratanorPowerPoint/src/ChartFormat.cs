/*
 * Wraps a COM chart format and exposes its fill and line as wrappers created on first request
 * through LazyDisposableComObject. Both factories hand the same IComRelease and IDispatcherGuard
 * down to the child wrapper. Dispose disposes the line holder, then the fill holder, and then
 * releases the COM format itself.
 */
using Dratanor.Office;
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace Dratanor.PowerPoint {
    internal sealed class ChartFormat : IChartFormat, IDisposable {
        private readonly Microsoft.Office.Interop.PowerPoint.ChartFormat _com_format;
        private readonly Office.InteropServices.IComRelease _comRelease;

        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.FillFormat, Dratanor.PowerPoint.FillFormat> _fill;
        private readonly Foundation.InterlockedBoolean _isDisposed = new Foundation.InterlockedBoolean(false);
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.LineFormat, Dratanor.PowerPoint.LineFormat> _line;

        public ChartFormat(Microsoft.Office.Interop.PowerPoint.ChartFormat com_format, Office.InteropServices.IComRelease comRelease,
            IDispatcherGuard dispatcherGuard) {
            _dispatcherGuard = dispatcherGuard;
            _com_format = com_format;
            _comRelease = comRelease;

            // The getter reads _com_format, which is assigned before this point, so the lambda
            // never sees the field unset.
            _line = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.LineFormat, Dratanor.PowerPoint.LineFormat>(() => _com_format.Line,
                n => new Dratanor.PowerPoint.LineFormat(n, comRelease, dispatcherGuard), dispatcherGuard);

            _fill = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.FillFormat, Dratanor.PowerPoint.FillFormat>(() => _com_format.Fill,
                n => new Dratanor.PowerPoint.FillFormat(n, comRelease, dispatcherGuard), dispatcherGuard);
        }

        public IFillFormat Fill {
            get {
                try {
                    // Whatever GetValue throws is passed through ExceptionWrapper before it
                    // reaches the caller.
                    return _fill.GetValue();
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public ILineFormat Line {
            get {
                try {
                    return _line.GetValue();
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose() {
            // The dispatcher is checked before the disposed flag on every call; a true result from
            // CompareExchangeTo(true) ends the method.
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true)) {
                return;
            }
            // The children are disposed first, so they are released while the COM format they came
            // from is still held.
            _line.Dispose();
            _fill.Dispose();
            _comRelease.IfComObjectThenRelease(_com_format);
        }
    }
}
