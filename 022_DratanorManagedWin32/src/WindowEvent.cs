namespace Dratanor.ManagedWin32;

using System;

/// <summary>
/// One window message seen by a hook, with the hook that saw it.
/// </summary>
public sealed class WindowEvent : IWindowEvent
{
    public WindowEvent(IntPtr hwnd, Win32.WM message, IntPtr wParam, IntPtr lParam, IntPtr handler)
    {
        Hwnd = hwnd;
        Message = message;
        WParam = wParam;
        LParam = lParam;
        Handler = handler;
    }

    public IntPtr Hwnd { get; }

    public Win32.WM Message { get; }

    public IntPtr WParam { get; }

    public IntPtr LParam { get; }

    public IntPtr Handler { get; }

    public bool Handled { get; private set; }

    public void MarkAsHandled() => Handled = true;
}
