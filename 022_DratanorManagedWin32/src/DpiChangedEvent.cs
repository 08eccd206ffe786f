namespace Dratanor.ManagedWin32;

using System;
using System.Drawing;

/// <summary>
/// A window moved to a monitor of another DPI; Bounds is the size the system suggests for it.
/// </summary>
public sealed class DpiChangedEvent
{
    public DpiChangedEvent(IntPtr hwnd, uint dpiX, uint dpiY, Rectangle bounds)
    {
        Hwnd = hwnd;
        DpiX = dpiX;
        DpiY = dpiY;
        Bounds = bounds;
    }

    public IntPtr Hwnd { get; }

    public uint DpiX { get; }

    public uint DpiY { get; }

    public Rectangle Bounds { get; }
}
