/*
 * Reads the color, line style and weight of a COM chart border, converts any COM failure through
 * ExceptionWrapper, and releases the border on Dispose. No dispatcher guard is held here, so
 * neither the reads nor Dispose perform a dispatcher check.
 */
using Dratanor.Office;
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace Dratanor.PowerPoint {
    internal sealed class ChartBorder : IChartBorder, IDisposable {
        private readonly Microsoft.Office.Interop.PowerPoint.ChartBorder _com_border;
        private readonly Office.InteropServices.IComRelease _comRelease;
        private readonly Foundation.InterlockedBoolean _isDisposed = new Foundation.InterlockedBoolean(false);

        public ChartBorder(Microsoft.Office.Interop.PowerPoint.ChartBorder com_border, Office.InteropServices.IComRelease comRelease) {
            _com_border = com_border;
            _comRelease = comRelease;
        }

        public Object Color {
            get {
                try {
                    // The color is returned as COM gives it, with no conversion.
                    return _com_border.Color;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public Object LineStyle {
            get {
                try {
                    // The value is cast to LineStyle by underlying value and then boxed, because
                    // the property is typed Object.
                    return (LineStyle)_com_border.LineStyle;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public BorderWeight Weight {
            get {
                try {
                    // The value is cast to BorderWeight by underlying value without a range check.
                    return (BorderWeight)_com_border.Weight;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose() {
            // When CompareExchangeTo(true) returns true, the release is skipped.
            if (_isDisposed.CompareExchangeTo(true)) {
                return;
            }
            _comRelease.IfComObjectThenRelease(_com_border);
        }
    }
}
