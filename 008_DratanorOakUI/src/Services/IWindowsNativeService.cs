/*
 * Wraps native window access as mouse and window event streams plus handle-based calls to get the
 * active window, read a window's title and set focus.
 */
using Dratanor.ManagedWin32;
using System;

namespace Dratanor.Oak.UI.Services
{
    public interface IWindowsNativeService
    {
        IObservable<IMouseEvent> MouseEvents { get; }
        IObservable<IWindowEvent> WindowEvents { get; }

        IntPtr GetActiveWindow();
        string GetWindowTitle(IntPtr hwnd);
        void SetFocus(IntPtr hwnd);
    }
}
