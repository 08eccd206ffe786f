/*
 * Wraps a host 3-D format, exposing only its visibility as a bool and releasing the host object on
 * Dispose.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.Foundation;

namespace Dratanor.PowerPoint {
    internal class ThreeDFormat : IThreeDFormat, IDisposable {
        readonly Microsoft.Office.Interop.PowerPoint.ThreeDFormat _com_threeD;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public ThreeDFormat(Microsoft.Office.Interop.PowerPoint.ThreeDFormat com_threeD, IComRelease comRelease, IDispatcherGuard dispatcherGuard) {
            // A null host object throws at once; the other dependencies are not checked.
            if (com_threeD == null)
                throw new ArgumentNullException("com_threeD");

            _com_threeD = com_threeD;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public bool Visible {
            get {
                try {
                    // Only msoTrue maps to true and any other tri-state value reads false; the
                    // setter writes msoTrue or msoFalse, with host errors rewrapped.
                    return _com_threeD.Visible == Microsoft.Office.Core.MsoTriState.msoTrue;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
					_com_threeD.Visible = value ? Microsoft.Office.Core.MsoTriState.msoTrue : Microsoft.Office.Core.MsoTriState.msoFalse;
				} catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
				}
            }
        }

		/// <summary>
		/// The dispatcher check comes before the flag test, so it runs on every call, even after
		/// disposal.
		/// </summary>
		public void Dispose() {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_threeD);
        }
    }
}
