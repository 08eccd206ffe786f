/*
 * Wraps a PowerPoint COM Font and exposes only its Name, which is read from COM on each access,
 * with failures rethrown through ExceptionWrapper.WrapException; Dispose releases the COM font
 * once.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System;

namespace Dratanor.PowerPoint
{
    internal class Font : IFont, IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.Font _com_font;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Font(
            Microsoft.Office.Interop.PowerPoint.Font com_font,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            // A null COM font is rejected here, so later members can call into it without a check.
            _com_font = com_font ?? throw new ArgumentNullException(nameof(com_font));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public string Name
        {
            get
            {
                try { return _com_font.Name; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            // A repeat call returns here, so the COM font is released on one pass only.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_font);
        }
    }
}
