/*
 * Wraps a single Office tab-stop COM object as ITabStop and exposes only its Position, rethrowing
 * COM exceptions through ExceptionWrapper.WrapException. TabStopCollection creates these through
 * WrapTabStop. Dispose releases the COM object once, after a dispatcher check.
 */
using Dratanor.Foundation;
using Dratanor.Office.InteropServices;
using System;

namespace Dratanor.Office
{
    public sealed class TabStop2 : ITabStop, IDisposable
    {
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        Microsoft.Office.Core.TabStop2 _com_tabStop;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public TabStop2(Microsoft.Office.Core.TabStop2 com_tabStop, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            // The null check ensures Position always has an object to forward to.
            _com_tabStop = com_tabStop ?? throw new ArgumentNullException(nameof(com_tabStop));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public float Position
        {
            get
            {
                try
                {
                    return _com_tabStop.Position;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_tabStop.Position = value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            // After the first call the flag is set, so repeated calls skip the release.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_tabStop);
        }
    }
}
