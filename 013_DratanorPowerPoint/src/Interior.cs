/*
 * Wraps a PowerPoint COM Interior and exposes only its ColorIndex, read from COM on each access,
 * with failures rethrown through ExceptionWrapper.WrapException; Dispose releases the COM interior
 * once.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System;

namespace Dratanor.PowerPoint
{
    internal sealed class Interior : IInterior, IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.Interior _com_interior;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Interior(
            Microsoft.Office.Interop.PowerPoint.Interior com_interior,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            // A null COM interior is rejected at construction, so ColorIndex and Dispose never
            // meet a null field.
            _com_interior = com_interior ?? throw new ArgumentNullException(nameof(com_interior));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public object ColorIndex
        {
            get
            {
                // The value is returned as the untyped object COM gives, with no conversion here,
                // so callers must check its runtime type.
                try { return _com_interior.ColorIndex; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_interior);
        }
    }
}
