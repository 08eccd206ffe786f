/*
 * Wraps one Office theme color COM object. It reads the RGB value and scheme slot on each access
 * and turns any COM failure into the form ExceptionWrapper produces.
 */
using System;
using System.Linq;
using Dratanor.Office.InteropServices;

namespace Dratanor.Office
{
    public sealed class ThemeColor : IThemeColor, IDisposable
    {
        private readonly Microsoft.Office.Core.ThemeColor _com_themeColor;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;

        private readonly Dratanor.Foundation.InterlockedBoolean _isDisposed = new Dratanor.Foundation.InterlockedBoolean(initialValue: false);

        public ThemeColor(
            Microsoft.Office.Core.ThemeColor com_themeColor, 
            IComRelease comRelease, 
            IDispatcherGuard dispatcherGuard)
        {
            if (null == com_themeColor) throw new System.ArgumentNullException(nameof(com_themeColor));

            _com_themeColor = com_themeColor;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        /// <summary>
        /// The color defined as Red+(Green * 256) + (Blue * 65536). This allows for 16.7 million colors to be sent
        /// from the add-in to affect the document.
        /// </summary>
        public int RGB
        {
            get
            {
                try {
                    // For example, red 255, green 128, blue 0 gives 255 + 128 * 256 = 33023; the
                    // value is read from COM on every call, not cached.
                    return _com_themeColor.RGB;
                }
                catch (System.Exception exception) {
                    throw ExceptionWrapper.WrapException(exception);
                }
            }
        }

        public ThemeColorSchemeIndex ThemeColorSchemeIndex
        {
            get
            {
                try {
                    // The cast keeps the numeric value, so this enum's members must line up with
                    // the Office index values.
                    return (ThemeColorSchemeIndex) _com_themeColor.ThemeColorSchemeIndex;
                }
                catch (System.Exception exception) {
                    throw ExceptionWrapper.WrapException(exception);
                }
            }
        }

        /// <summary>
        /// Disposes the underlying COM object.
        /// </summary>
        public void Dispose()
        {
            // Runs before the disposed test, so every call to Dispose passes the dispatcher check.
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true)) return;

            // Reached only when CompareExchangeTo returned false; a call that gets true back
            // returns above without releasing.
            _comRelease.IfComObjectThenRelease(_com_themeColor);
        }
    }
}
