using System;
using System.Drawing;
using Dratanor.ManagedWin32;

namespace Dratanor.Office.Augmentation.Services
{
    /// <summary>
    /// The Windows calls and hooks of the host's UI thread, the thread that creates it. As its own
    /// gateway it gives any other thread that calls into the host the UI thread's DPI awareness.
    /// </summary>
    public sealed class Win32Api : IWin32Api, IThreadContextGateway
    {
        private readonly Win32.DPI_AWARENESS _dpiAwareness;

        public Win32Api()
        {
            var options = HookOptions.App();
            MouseEvents = new MouseHookObservable(options);
            WindowEvents = new WindowHookObservable(options);
            _dpiAwareness = Win32.GetThreadDpiAwareness();
        }

        public IThreadContextGateway Gateway => this;

        public IObservable<IMouseEvent> MouseEvents { get; }

        public IObservable<IWindowEvent> WindowEvents { get; }

        public bool ActivateWindow(IntPtr hwnd) => Win32.ActivateWindow(hwnd);

        /// <summary>
        /// The top-level window the given window lies in.
        /// </summary>
        public IntPtr GetParentWindow(IntPtr hwnd) => Win32.GetParentWindow(hwnd, uint.MaxValue);

        public Rectangle GetWindowBounds(IntPtr hwnd) => Win32.GetWindowBounds(hwnd);

        public void SetThreadContext() => Win32.SetThreadDpiAwareness(_dpiAwareness);
    }
}
