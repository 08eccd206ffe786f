/*
 * Wraps one Excel window so callers can read its native handle and whether it is visible, with COM
 * errors rethrown through ExceptionWrapper; Dispose releases the wrapped COM object once and
 * returns at once on later calls.
 */
using System;

using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel
{
  internal sealed class Window : IWindow, System.IDisposable
  {
    private readonly Microsoft.Office.Interop.Excel.Window _com_window;
    private readonly IComRelease _comRelease;
    private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(initialValue: false);

    public Window(Microsoft.Office.Interop.Excel.Window com_window, IComRelease comRelease)
    {
      _com_window = com_window;
      _comRelease = comRelease;
    }

    public int Handle
    {
      get
      {
        try
        {
          // Hwnd is the window's native handle as an int, usable with Win32 calls.
          return _com_window.Hwnd;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public bool Visible
    {
      get
      {
        try
        {
          return _com_window.Visible;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public void Dispose()
    {
      if (_isDisposed.CompareExchangeTo(true)) return;
      _comRelease.IfComObjectThenRelease(_com_window);
    }
  }
}
