/*
 * A window's bounds, DPI scale and awareness, and conversion of screen points to window points.
 */
namespace Dratanor.ManagedWin32;

using System.Drawing;

public interface INativeWindow
{
    Rectangle GetBounds();

    double GetDpiScale();

    bool IsPerMonitorDpiAware();

    Point PointFromScreen(Point screenPosition);
}
