/*
 * Looks up a monitor from a screen point, a rectangle or a window handle.
 */
namespace Dratanor.ManagedWin32;

using System.Drawing;

public interface IManagedWin32
{
    IMonitor MonitorFromPoint(Point point);

    IMonitor MonitorFromRect(Rectangle rectangle);

    IMonitor MonitorFromWindow(IntPtr windowHandle);
}
