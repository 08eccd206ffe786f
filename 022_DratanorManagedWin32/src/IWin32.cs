/*
 * Abstraction over the native window, monitor, DPI, window property and foreground calls, so
 * callers depend on an interface instead of static interop; Win32Shim implements every member by
 * forwarding it to the static Win32 method of the same purpose. Signatures keep the native style,
 * with ref and out parameters and raw handle or status returns that the caller must check.
 */
namespace Dratanor.ManagedWin32;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

public interface IWin32
{
    bool AllowSetForegroundWindow(int dwProcessId);

    int GetAccessibleObjectFromWindow(IntPtr hwnd, uint id, ref Guid iid, out IntPtr ppvObject);

    IEnumerable<IntPtr> GetAllChildHandles(IntPtr handle);

    int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

    int GetDeviceCaps(IntPtr desktop, Win32.DeviceCap deviceCap);

    void GetMonitorInfo(IntPtr hmonitor, Win32.MONITORINFO monitorInfo);

    /// <summary>
    /// Level defaults to 1, and a call made through this interface gets this default, not any
    /// default declared by an implementing class.
    /// </summary>
    IntPtr GetParentWindow(IntPtr handle, uint level = 1);

    IntPtr GetProp(nint hWnd, string lpString);

    /// <summary>
    /// The scale factor comes back through the ref parameter, and the raw IntPtr result of the
    /// native call is returned.
    /// </summary>
    IntPtr GetScaleFactorForMonitor(nint hMonitor, ref Win32.DeviceScaleFactor deviceScaleFactor);

    Win32.DPI_AWARENESS GetThreadDpiAwareness();

    Rectangle GetWindowBounds(nint hWnd);

    Win32.DPI_AWARENESS GetWindowDpiAwareness(nint hWnd);

    IntPtr GetWindowLong(nint hWnd, int nIndex);

    uint GetWindowThreadProcessId(nint hWnd, out uint lpdwProcessId);

    IntPtr MonitorFromPoint(Win32.POINT pt, uint dwFlags);

    IntPtr MonitorFromRect(ref Win32.LRECT lprc, uint dwFlags);

    IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

    bool MoveWindow(nint hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

    IntPtr RemoveProp(nint hWnd, string lpString);

    bool SetForegroundWindow(IntPtr hWnd);

    bool SetProp(IntPtr hWnd, string lpString, nint hData);

    bool ShowWindowAsync(IntPtr hwnd, Win32.ShowWindowCommands nCmdShow);

    bool TryFindChildWindow(IntPtr parentHandle, Win32.EnumWindowRefProc predicateCallback, out nint childHandle);

    nint SetWindowLongIntPtr(nint hWnd, int nIndex, nint dwNewLong);

    /// <summary>
    /// Unlike SetWindowLongIntPtr above, which keeps native-sized values both ways, this takes a
    /// long and returns an int, so callers choose the width explicitly.
    /// </summary>
    int SetWindowLong(nint hWnd, int nIndex, long dwNewLong);
}
