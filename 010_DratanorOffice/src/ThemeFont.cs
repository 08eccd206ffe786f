/*
 * Wraps one Office theme font COM object, reading its name on each access and releasing the object
 * on Dispose.
 */
using System;
using Dratanor.Office.InteropServices;

namespace Dratanor.Office {
    internal sealed class ThemeFont : IThemeFont, IDisposable {
        private readonly Microsoft.Office.Core.ThemeFont _com_themeFont;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly Dratanor.Foundation.InterlockedBoolean _isDisposed = new Dratanor.Foundation.InterlockedBoolean(initialValue: false);

        public ThemeFont(
            Microsoft.Office.Core.ThemeFont com_themeFont,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            if (null == com_themeFont) throw new System.ArgumentNullException("com_themeFont");

            _com_themeFont = com_themeFont;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public string Name {
            get {
                try {
                    // Read live from COM; a failure comes back in the form ExceptionWrapper gives
                    // it.
                    return _com_themeFont.Name;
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
            // The dispatcher check runs first, so even a repeated Dispose passes through it.
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true)) return;

            // Reached only when CompareExchangeTo returned false; a call that gets true back
            // returns above without releasing.
            _comRelease.IfComObjectThenRelease(_com_themeFont);
        }
    }
}
