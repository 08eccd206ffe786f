namespace Dratanor.ManagedWin32;

using System;
using System.Drawing;
using Dratanor.ManagedWin32.Exceptions;

/// <summary>
/// One display: its bounds, the part of it free of task bars, and its scale (1.0 at 100 %).
/// </summary>
internal sealed class Monitor : IMonitor
{
    public Monitor(IntPtr handle) => Handle = handle;

    public IntPtr Handle { get; }

    public Rectangle GetBounds() => (Rectangle)GetInfo().rcMonitor;

    public Rectangle GetWorkArea() => (Rectangle)GetInfo().rcWork;

    public double GetScale()
    {
        var factor = Win32.DeviceScaleFactor.DEVICE_SCALE_FACTOR_INVALID;
        var result = Win32.GetScaleFactorForMonitor(Handle, ref factor);
        if (result != IntPtr.Zero)
            throw new ScaleFactorForMonitorException(result);

        return (int)factor / 100.0;
    }

    private Win32.MONITORINFO GetInfo()
    {
        var info = new Win32.MONITORINFO();
        Win32.GetMonitorInfo(Handle, info);
        return info;
    }
}
