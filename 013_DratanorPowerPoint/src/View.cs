/*
 * Wraps a host view so callers can jump to a slide, releasing the host view on Dispose; only the
 * host view is null-checked.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.Foundation;

namespace Dratanor.PowerPoint {
    internal sealed class View : IView, IDisposable {
        readonly Microsoft.Office.Interop.PowerPoint.View _com_view;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public View(Microsoft.Office.Interop.PowerPoint.View com_view, IComRelease comRelease, IDispatcherGuard dispatcherGuard) {
            if (com_view == null)
                throw new ArgumentNullException("com_view");

            _com_view = com_view;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        #region IView Members

        public void GotoSlide(int index) {
            try {
                // index goes to the host unchanged, so it follows the host's own slide numbering;
                // a failure is rethrown through ExceptionWrapper.
                _com_view.GotoSlide(index);
            } catch (Exception ex) {
                throw ExceptionWrapper.WrapException(ex);
            }
        }

        #endregion

        /// <summary>
        /// The dispatcher is checked on every call, before the flag decides whether the host view
        /// is released.
        /// </summary>
        public void Dispose() {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_view);
        }
    }
}
