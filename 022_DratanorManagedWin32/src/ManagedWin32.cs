namespace Dratanor.ManagedWin32;

using System;
using System.Drawing;

/// <summary>
/// Finds the monitor a point, rectangle or window is on; off-screen positions get the nearest one.
/// </summary>
public sealed class ManagedWin32 : IManagedWin32
{
    private const uint MONITOR_DEFAULTTONEAREST = 2;

    public IMonitor MonitorFromPoint(Point point) =>
        new Monitor(Win32.MonitorFromPoint(new Win32.POINT { X = point.X, Y = point.Y }, MONITOR_DEFAULTTONEAREST));

    public IMonitor MonitorFromRect(Rectangle rectangle)
    {
        var rect = new Win32.LRECT { Left = rectangle.Left, Top = rectangle.Top, Right = rectangle.Right, Bottom = rectangle.Bottom };
        return new Monitor(Win32.MonitorFromRect(ref rect, MONITOR_DEFAULTTONEAREST));
    }

    public IMonitor MonitorFromWindow(IntPtr windowHandle) =>
        new Monitor(Win32.MonitorFromWindow(windowHandle, MONITOR_DEFAULTTONEAREST));
}
