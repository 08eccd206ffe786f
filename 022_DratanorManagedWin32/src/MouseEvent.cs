namespace Dratanor.ManagedWin32;

using System;

/// <summary>
/// One mouse message seen by a hook, at a screen position.
/// </summary>
public sealed class MouseEvent : IMouseEvent
{
    public MouseEvent(IntPtr hwnd, Win32.WM message, int x, int y)
    {
        Hwnd = hwnd;
        Message = message;
        X = x;
        Y = y;
    }

    public IntPtr Hwnd { get; }

    public Win32.WM Message { get; }

    public int X { get; }

    public int Y { get; }

    public bool Handled { get; private set; }

    public void MarkAsHandled() => Handled = true;
}
