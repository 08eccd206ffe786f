/*
 * Reads bold, color, italic and size from a COM chart font, returning each one as the Object that
 * COM hands back and converting failures through ExceptionWrapper. Dispose checks the dispatcher
 * and then releases the COM font through IComRelease.
 */
using Dratanor.Office;
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace Dratanor.PowerPoint {
    internal sealed class ChartFont : IChartFont, IDisposable {
        private readonly Microsoft.Office.Interop.PowerPoint.ChartFont _com_font;
        private readonly Office.InteropServices.IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly Foundation.InterlockedBoolean _isDisposed = new Foundation.InterlockedBoolean(false);

        public ChartFont(Microsoft.Office.Interop.PowerPoint.ChartFont com_font, Office.InteropServices.IComRelease comRelease, IDispatcherGuard dispatcherGuard) {
            _com_font = com_font;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public Object Bold {
            get {
                try {
                    // Bold is kept as Object rather than bool: the value is passed through
                    // unconverted, so callers must unbox or inspect it themselves.
                    return _com_font.Bold;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public Object Color {
            get {
                try {
                    return _com_font.Color;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public Object Italic {
            get {
                try {
                    return _com_font.Italic;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public Object Size {
            get {
                try {
                    // Size is passed through the same way, with no numeric conversion applied.
                    return _com_font.Size;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose() {
            // The check comes before the disposed flag, so it runs on repeated calls too; a true
            // result from CompareExchangeTo(true) skips the release.
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true)) {
                return;
            }
            _comRelease.IfComObjectThenRelease(_com_font);
        }
    }
}
