/*
 * Wraps a native window handle for Windows Forms and links it to a suspend service, so the
 * service's suspend and resume events send message 11 to the window with a wParam of 0 or 1.
 */
using System;
using System.Windows.Forms;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Optimization;
using static Dratanor.ManagedWin32.Win32;

namespace Dratanor.ManagedWin32
{
    public class Win32Window : IWin32Window
    {
        private EventListener _listener;
        private SuspendService _suspendService = new SuspendService();

        public Win32Window(IntPtr handle)
        {
            Handle = handle;
            // Suspended goes to the handler that sends wParam 0, and Resumed to the one that sends
            // wParam 1.
            _listener.SubscribeWeak<SuspendService, EventArgs>(_suspendService.Suspended, SuspendServiceOnSuspend);
            _listener.SubscribeWeak<SuspendService, ResumedEventArgs>(_suspendService.Resumed, SuspendServiceOnResume);
        }

        public IntPtr Handle { get; }

        private void SuspendServiceOnResume(SuspendService sender, EventArgs args)
        {
            SendMessage(Handle, 11, new IntPtr(1), IntPtr.Zero);
        }

        private void SuspendServiceOnSuspend(SuspendService sender, EventArgs args)
        {
            SendMessage(Handle, 11, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Returns what the service returns; the window itself reacts only through the two
        /// handlers.
        /// </summary>
        public IDisposable Suspend() =>
            _suspendService.Suspend();
    }
}
