/*
 * Implements IWin32 by forwarding every call to the static Win32 interop class with the same
 * arguments, adding no checks, conversion or caching. Return values and ref and out parameters
 * pass straight through, so native failure codes and written structures reach the caller
 * unchanged. Methods declared here with nint match interface members declared with IntPtr because
 * both names denote the same type.
 */
namespace Dratanor.ManagedWin32;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

public sealed class Win32Shim : IWin32
{
    public bool AllowSetForegroundWindow(int dwProcessId)
    {
        return Win32.AllowSetForegroundWindow(dwProcessId);
    }

    /// <summary>
    /// The name differs from the target: this forwards to Win32.AccessibleObjectFromWindow,
    /// returning its status code and passing the object pointer back through ppvObject.
    /// </summary>
    public int GetAccessibleObjectFromWindow(IntPtr hwnd, uint id, ref Guid iid, out IntPtr ppvObject)
    {
        return Win32.AccessibleObjectFromWindow(hwnd, id, ref iid, out ppvObject);
    }

    public IEnumerable<nint> GetAllChildHandles(nint handle)
    {
        return Win32.GetAllChildHandles(handle);
    }

    public int GetClassName(nint hWnd, StringBuilder lpClassName, int nMaxCount)
    {
        return Win32.GetClassName(hWnd, lpClassName, nMaxCount);
    }

    public int GetDeviceCaps(IntPtr desktop, Win32.DeviceCap deviceCap)
    {
        return Win32.GetDeviceCaps(desktop, deviceCap);
    }

    public void GetMonitorInfo(IntPtr hmonitor, Win32.MONITORINFO monitorInfo)
    {
        Win32.GetMonitorInfo(hmonitor, monitorInfo);
    }

    /// <summary>
    /// This default of 1 applies only when the method is called through a Win32Shim reference;
    /// calls through IWin32 take the interface's default.
    /// </summary>
    public IntPtr GetParentWindow(IntPtr handle, uint level = 1)
    {
        return Win32.GetParentWindow(handle, level);
    }

    public IntPtr GetProp(nint hWnd, string lpString)
    {
        return Win32.GetProp(hWnd, lpString);
    }

    /// <summary>
    /// deviceScaleFactor is passed by ref, so the value the static call writes reaches the caller;
    /// the returned IntPtr is the raw result of that call.
    /// </summary>
    public IntPtr GetScaleFactorForMonitor(nint hMonitor, ref Win32.DeviceScaleFactor deviceScaleFactor)
    {
        return Win32.GetScaleFactorForMonitor(hMonitor, ref deviceScaleFactor);
    }

    public Win32.DPI_AWARENESS GetThreadDpiAwareness()
    {
        return Win32.GetThreadDpiAwareness();
    }

    public Rectangle GetWindowBounds(nint hWnd)
    {
        return Win32.GetWindowBounds(hWnd);
    }

    public Win32.DPI_AWARENESS GetWindowDpiAwareness(nint hWnd)
    {
        return Win32.GetWindowDpiAwareness(hWnd);
    }

    public IntPtr GetWindowLong(nint hWnd, int nIndex)
    {
        return Win32.GetWindowLong(hWnd, nIndex);
    }

    /// <summary>
    /// Returns the thread id from the static call and passes back the owning process id through
    /// lpdwProcessId.
    /// </summary>
    public uint GetWindowThreadProcessId(nint hWnd, out uint lpdwProcessId)
    {
        return Win32.GetWindowThreadProcessId(hWnd, out lpdwProcessId);
    }

    public IntPtr MonitorFromPoint(Win32.POINT pt, uint dwFlags)
    {
        return Win32.MonitorFromPoint(pt, dwFlags);
    }

    /// <summary>
    /// lprc is forwarded by ref, so the rectangle structure is passed through without a copy.
    /// </summary>
    public IntPtr MonitorFromRect(ref Win32.LRECT lprc, uint dwFlags)
    {
        return Win32.MonitorFromRect(ref lprc, dwFlags);
    }

    public IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags)
    {
        return Win32.MonitorFromWindow(hwnd, dwFlags);
    }

    public bool MoveWindow(nint hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint)
    {
        return Win32.MoveWindow(hWnd, X, Y, nWidth, nHeight, bRepaint);
    }

    public IntPtr RemoveProp(nint hWnd, string lpString)
    {
        return Win32.RemoveProp(hWnd, lpString);
    }

    public bool SetForegroundWindow(IntPtr hWnd)
    {
        return Win32.SetForegroundWindow(hWnd);
    }
    public bool SetProp(IntPtr hWnd, string lpString, nint hData)
    {
        return Win32.SetProp(hWnd, lpString, hData);
    }

    /// <summary>
    /// Keeps native-sized values in both directions, unlike SetWindowLong below, which takes a long
    /// and returns an int.
    /// </summary>
    public IntPtr SetWindowLongIntPtr(nint hWnd, int nIndex, nint dwNewLong)
    {
        return Win32.SetWindowLongIntPtr(hWnd, nIndex, dwNewLong);
    }

    public int SetWindowLong(nint hWnd, int nIndex, long dwNewLong)
    {
        return Win32.SetWindowLong(hWnd, nIndex, dwNewLong);
    }

    public bool ShowWindowAsync(IntPtr hwnd, Win32.ShowWindowCommands nCmdShow)
    {
        return Win32.ShowWindowAsync(hwnd, nCmdShow);
    }

    /// <summary>
    /// Both the boolean result and childHandle come directly from Win32.TryFindChildWindow.
    /// </summary>
    public bool TryFindChildWindow(IntPtr parentHandle, Win32.EnumWindowRefProc predicateCallback, out nint childHandle)
    {
        return Win32.TryFindChildWindow(parentHandle, predicateCallback, out childHandle);
    }
}
