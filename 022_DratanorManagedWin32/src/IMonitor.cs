/*
 * A monitor handle with its bounds, work area and scale factor.
 */
namespace Dratanor.ManagedWin32;

using System;
using System.Drawing;

public interface IMonitor
{
    IntPtr Handle { get; }

    Rectangle GetBounds();

    double GetScale();

    Rectangle GetWorkArea();
}
