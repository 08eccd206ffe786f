/*
 * Presents Excel's Windows collection as a countable, indexable and enumerable IWindowCollection.
 * Item handling is given to a ComSnapshotCollection built from three callbacks here: Wrap turns a
 * COM window into a Window, GetCount reads the live count, and GetItemByIndex fetches a raw item.
 * The indexer and the enumerator go through that snapshot, while Count asks Excel directly on each
 * read. Dispose runs its body only on the first call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel
{
  [DebuggerDisplay("Count = {Count}")]
  [DebuggerTypeProxy(typeof(OfficeCollectionDebugView<IWindow>))]
  internal sealed class WindowCollection : IWindowCollection, System.IDisposable
  {
    private readonly Microsoft.Office.Interop.Excel.Windows _com_windows;
    private readonly IComRelease _comRelease;
    private readonly ComSnapshotCollection<Microsoft.Office.Interop.Excel.Window, Window> _windows;
    private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(initialValue: false);

    public WindowCollection(Microsoft.Office.Interop.Excel.Windows com_windows, IComRelease comRelease)
    {
      _com_windows = com_windows;
      _comRelease = comRelease;
      _windows = new ComSnapshotCollection<Microsoft.Office.Interop.Excel.Window, Window>(Wrap, GetCount, GetItemByIndex);
    }

    public int Count
    {
      get
      {
        try
        {
          return GetCount();
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public IWindow this[int index]
    {
      get
      {
        try
        {
          return _windows.GetByIndex(index);
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    private int GetCount()
    {
      return _com_windows.Count;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private Window Wrap(Microsoft.Office.Interop.Excel.Window com_window)
    {
      return new Window(com_window, _comRelease);
    }

    public void Dispose()
    {
      if (_isDisposed.CompareExchangeTo(true)) return;
      // The snapshot is disposed before the COM collection it reads from is released.
      _windows.Dispose();
      _comRelease.IfComObjectThenRelease(_com_windows);
    }

    public IEnumerator<IWindow> GetEnumerator()
    {
      return _windows.GetEnumerator();
    }

    /// <summary>
    /// Serves as the snapshot's item source; the index goes to Excel unchanged, and Excel numbers
    /// its windows from 1, so 0 is not a valid index.
    /// </summary>
    public Microsoft.Office.Interop.Excel.Window GetItemByIndex(int index)
    {
      return _com_windows[index];
    }
  }
}
