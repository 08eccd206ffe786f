using System;
using System.Reactive.Disposables;
using System.Runtime.InteropServices;

namespace Dratanor.Office.Augmentation.Threading
{
    /// <summary>
    /// Registers a COM message filter for the calling (single-threaded apartment) thread; disposing the
    /// registration puts back the filter that was registered before.
    /// </summary>
    public sealed class OleMessageFilterRegistrator : IOleMessageFilterRegistrator
    {
        [DllImport("Ole32.dll")]
        private static extern Int32 CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        public IDisposable Register(IOleMessageFilter oleMessageFilter)
        {
            Marshal.ThrowExceptionForHR(CoRegisterMessageFilter(oleMessageFilter, out var previousFilter));
            return Disposable.Create(() => CoRegisterMessageFilter(previousFilter, out _));
        }
    }
}
