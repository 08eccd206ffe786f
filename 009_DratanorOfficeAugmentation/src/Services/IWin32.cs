/*
 * Window services by handle: IWin32 activates a window or brings it to the foreground, while
 * IWin32Api adds a thread-context gateway, mouse and window event streams, parent lookup and
 * window bounds.
 */
using System;
using System.Drawing;

using Dratanor.ManagedWin32;

namespace Dratanor.Office.Augmentation.Services
{
    public interface IWin32
    {
        Boolean ActivateWindow(IntPtr hwnd);

        Boolean SetForegroundWindow(IntPtr hwnd);
    }

    public interface IWin32Api
    {
        IThreadContextGateway Gateway { get; }

        IObservable<IMouseEvent> MouseEvents { get; }

        IObservable<IWindowEvent> WindowEvents { get; }

        Boolean ActivateWindow(IntPtr hwnd);

        IntPtr GetParentWindow(IntPtr hwnd);

        Rectangle GetWindowBounds(IntPtr hwnd);
    }
}
