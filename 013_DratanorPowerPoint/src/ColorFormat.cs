/*
 * Exposes the RGB value of a COM color format as the BGR property, for both reading and writing.
 * COM failures are converted through ExceptionWrapper, and Dispose releases the COM object.
 */
using Dratanor.Office;
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace Dratanor.PowerPoint {
    internal class ColorFormat : IColorFormat, IDisposable {
        private readonly Microsoft.Office.Interop.PowerPoint.ColorFormat _com_color;
        private readonly Office.InteropServices.IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly Foundation.InterlockedBoolean _isDisposed = new Foundation.InterlockedBoolean(false);

        public ColorFormat(Microsoft.Office.Interop.PowerPoint.ColorFormat com_color, Office.InteropServices.IComRelease comRelease,
            IDispatcherGuard dispatcherGuard) {
            // Null is rejected at construction, so the properties never dereference a missing COM
            // object.
            _com_color = com_color ?? throw new ArgumentNullException("com_color");
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public Int32 BGR {
            get {
                try {
                    // The number is passed through unchanged in both directions; no byte
                    // reordering happens here.
                    return _com_color.RGB;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_color.RGB = value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose() {
            // The dispatcher check runs before the disposed flag; a true result from
            // CompareExchangeTo(true) skips the release.
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true)) {
                return;
            }
            _comRelease.IfComObjectThenRelease(_com_color);
        }
    }
}
