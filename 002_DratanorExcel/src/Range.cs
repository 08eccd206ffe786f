/*
 * Wraps a single Excel interop Range so callers work through IRange, while this object owns the
 * COM reference and the wrappers it hands out. Related objects such as Font, Rows or Worksheet
 * come from lazy holders and are kept for reuse. The indexers, End, GetRange and Characters(start,
 * length) build a fresh child wrapper on each call and record it in a set. Children get this Range
 * as their owner and report back through NotifyDisposed, which drops them from those sets. Dispose
 * tears all of that down before releasing the wrapped COM range, and interop failures surface
 * through ExceptionWrapper.WrapException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;

using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel
{
  internal sealed class Range : IRange, IRangeOwner, ICharactersOwner
  {
    private readonly LazyDisposableComObject<Microsoft.Office.Interop.Excel.Characters, Characters> _characters;
    /// <summary>
    /// Character spans from Characters(start, length); each call adds a new entry, so repeated
    /// calls with the same arguments keep separate wrappers until they or this Range are disposed.
    /// </summary>
    private readonly HashSet<Characters> _cachedCharacters = new HashSet<Characters>();
    /// <summary>
    /// Child ranges built per call by the indexers, End and GetRange(object); Dispose disposes any
    /// that have not already reported their own disposal.
    /// </summary>
    private readonly HashSet<Range> _cachedRanges = new HashSet<Range>();
    private readonly LazyDisposableComObject<Microsoft.Office.Interop.Excel.Range, Range> _columns;
    private readonly Microsoft.Office.Interop.Excel.Range _com_range;
    private readonly IComRelease _comRelease;
    private readonly IDispatcherGuard _dispatcherGuard;
    private readonly LazyDisposableComObject<Microsoft.Office.Interop.Excel.Range, Range> _entireColumn;
    private readonly LazyDisposableComObject<Microsoft.Office.Interop.Excel.Range, Range> _entireRow;
    private readonly LazyDisposableComObject<Microsoft.Office.Interop.Excel.Font, Font> _font;
    private readonly LazyDisposableComObject<Microsoft.Office.Interop.Excel.Interior, Interior> _interior;
    private readonly LazyDisposableComObject<Microsoft.Office.Interop.Excel.Range, Range> _mergeArea;
    private readonly LazyDisposableComObject<Microsoft.Office.Interop.Excel.Name, Name> _name;
    private readonly IRangeOwner _rangeOwner;
    private readonly LazyDisposableComObject<Microsoft.Office.Interop.Excel.Range, Range> _rows;
    private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(initialValue: false);
    private readonly IThreadContextGateway _threadContextGateway;
    private readonly LazyDisposableComObject<Microsoft.Office.Interop.Excel.Worksheet, Worksheet> _worksheet;

    /// <summary>
    /// The lambdas are only stored here, and the constructor itself reads no property of
    /// _com_range; each child Range built by them receives this instance as its owner.
    /// </summary>
    internal Range(IRangeOwner rangeOwner, Microsoft.Office.Interop.Excel.Range com_range, IThreadContextGateway threadContextGateway,
                   IComRelease comRelease, IDispatcherGuard dispatcherGuard)
    {
      _rangeOwner = rangeOwner;
      _com_range = com_range;
      _threadContextGateway = threadContextGateway;
      _comRelease = comRelease;
      _dispatcherGuard = dispatcherGuard;
      _font = new LazyDisposableComObject<Microsoft.Office.Interop.Excel.Font, Font>(() => _com_range.Font, o => new Font(o, comRelease),
                                                                                     dispatcherGuard);
      _interior = new LazyDisposableComObject<Microsoft.Office.Interop.Excel.Interior, Interior>(() => _com_range.Interior,
                                                                                                 o => new Interior(o, comRelease), dispatcherGuard);
      _columns = new LazyDisposableComObject<Microsoft.Office.Interop.Excel.Range, Range>(() => _com_range.Columns,
                                                                                          o => new Range(this, o, threadContextGateway, comRelease, dispatcherGuard), dispatcherGuard);
      _rows = new LazyDisposableComObject<Microsoft.Office.Interop.Excel.Range, Range>(() => _com_range.Rows,
                                                                                       o => new Range(this, o, threadContextGateway, comRelease, dispatcherGuard), dispatcherGuard);
      _mergeArea = new LazyDisposableComObject<Microsoft.Office.Interop.Excel.Range, Range>(() => _com_range.MergeArea,
                                                                                           o => new Range(this, o, threadContextGateway, comRelease, dispatcherGuard), dispatcherGuard);
      _worksheet = new LazyDisposableComObject<Microsoft.Office.Interop.Excel.Worksheet, Worksheet>(() => _com_range.Worksheet,
                                                                                                   o => new Worksheet(o, threadContextGateway, comRelease, dispatcherGuard), dispatcherGuard);
      _name = new LazyDisposableComObject<Microsoft.Office.Interop.Excel.Name, Name>(() => _com_range.Name,
                                                                                     o => new Name(o, threadContextGateway, comRelease, dispatcherGuard), dispatcherGuard);
      _entireColumn = new LazyDisposableComObject<Microsoft.Office.Interop.Excel.Range, Range>(() => _com_range.EntireColumn,
                                                                                               o => new Range(this, o, threadContextGateway, comRelease, dispatcherGuard), dispatcherGuard);
      _entireRow = new LazyDisposableComObject<Microsoft.Office.Interop.Excel.Range, Range>(() => _com_range.EntireRow,
                                                                                            o => new Range(this, o, threadContextGateway, comRelease, dispatcherGuard), dispatcherGuard);
      // Passing Type.Missing for both start and length asks Excel for the characters of the whole
      // cell text.
      _characters = new LazyDisposableComObject<Microsoft.Office.Interop.Excel.Characters, Characters>(() => _com_range.Characters[Type.Missing, Type.Missing],
                                                                                                      o => new Characters(this, o, comRelease, dispatcherGuard), dispatcherGuard);
    }

    /// <summary>
    /// Excel numbers rows and columns from 1, so for a range such as B3:D5 this returns 2, the
    /// number of its first column, and Row returns 3.
    /// </summary>
    public int Column
    {
      get
      {
        try
        {
          return _com_range.Column;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public IRange Columns => _columns.GetValue();

    public int Count
    {
      get
      {
        try
        {
          return _com_range.Count;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public IRange EntireColumn => _entireColumn.GetValue();

    public IRange EntireRow => _entireRow.GetValue();

    public IFont Font => _font.GetValue();

    public object Hidden
    {
      get
      {
        try
        {
          return _com_range.Hidden;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
      set
      {
        try
        {
          _com_range.Hidden = value;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public object HorizontalAlignment
    {
      get
      {
        try
        {
          return _com_range.HorizontalAlignment;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public IInterior Interior => _interior.GetValue();

    public IRange MergeArea => _mergeArea.GetValue();

    public object MergeCells
    {
      get
      {
        try
        {
          return _com_range.MergeCells;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public IName Name => _name.GetValue();

    public object NumberFormat
    {
      get
      {
        try
        {
          return _com_range.NumberFormat;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public int OutlineLevel
    {
      get
      {
        try
        {
          // OutlineLevel arrives from interop as object; the dynamic conversion turns it into int
          // at run time, and if the value cannot be converted the binder exception is caught and
          // wrapped like any other failure.
          return (dynamic) _com_range.OutlineLevel;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
      set
      {
        try
        {
          _com_range.OutlineLevel = value;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public int Row
    {
      get
      {
        try
        {
          return _com_range.Row;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public IRange Rows => _rows.GetValue();

    public object Value2
    {
      get
      {
        try
        {
          // For a single cell Value2 holds one value, while for a larger area Excel returns a
          // two-dimensional array; the setter forwards whatever object it receives.
          return _com_range.Value2;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
      set
      {
        try
        {
          _com_range.Value2 = value;
        }
        catch (Exception exception)
        {
          throw ExceptionWrapper.WrapException(exception);
        }
      }
    }

    public IWorksheet Worksheet => _worksheet.GetValue();

    /// <summary>
    /// Each call returns a new wrapper, even for an index already read; Excel counts the index from
    /// 1 within this range, so index 1 is its top-left cell.
    /// </summary>
    public IRange this[int index] => GetRange(() => _com_range[index, Type.Missing]);

    public IRange this[int rowIndex, int columnIndex] => GetRange(() => _com_range[rowIndex, columnIndex]);

    /// <summary>
    /// Shared by both indexers: the getter runs inside the try so an invalid index reported by
    /// Excel is wrapped, and the new child goes into _cachedRanges so Dispose reaches it.
    /// </summary>
    private IRange GetRange(Func<Microsoft.Office.Interop.Excel.Range> getter)
    {
      try
      {
        var com_range = getter();
        var range = new Range(this, com_range, _threadContextGateway, _comRelease, _dispatcherGuard);
        _cachedRanges.Add(range);
        return range;
      }
      catch (Exception exception)
      {
        throw ExceptionWrapper.WrapException(exception);
      }
    }

    public void Activate()
    {
      try
      {
        _com_range.Activate();
      }
      catch (Exception exception)
      {
        throw ExceptionWrapper.WrapException(exception);
      }
    }

    public ICharacters Characters()
    {
      return _characters.GetValue();
    }

    /// <summary>
    /// start and length follow Excel's 1-based character positions, so Characters(1, 3) on the text
    /// "Total" covers "Tot".
    /// </summary>
    public ICharacters Characters(int start, int length)
    {
      try
      {
        var com_characters = _com_range.Characters[start, length];
        var characters = new Characters(this, com_characters, _comRelease, _dispatcherGuard);
        _cachedCharacters.Add(characters);
        return characters;
      }
      catch (Exception exception)
      {
        throw ExceptionWrapper.WrapException(exception);
      }
    }

    /// <summary>
    /// Per-call children go first, then the lazily built objects, then the notice to the owner, and
    /// last the release of this Range's own COM reference, so child wrappers are released before
    /// the COM range they were read from.
    /// </summary>
    public void Dispose()
    {
      if (_isDisposed.CompareExchangeTo(true)) return;
      // Each child's Dispose calls NotifyDisposed on this Range, which removes it from
      // _cachedRanges; copying and clearing the set first keeps the loop from enumerating a set
      // that is being changed, which would throw.
      var cachedRanges = _cachedRanges.ToImmutableArray();
      _cachedRanges.Clear();

      foreach (var range in cachedRanges) range.Dispose();

      var cachedCharacters = _cachedCharacters.ToImmutableArray();
      _cachedCharacters.Clear();

      foreach (var characters in cachedCharacters) characters.Dispose();

      _columns.Dispose();
      _entireColumn.Dispose();
      _entireRow.Dispose();
      _font.Dispose();
      _interior.Dispose();
      _mergeArea.Dispose();
      _name.Dispose();
      _rows.Dispose();
      _worksheet.Dispose();
      _characters.Dispose();

      // Lets the parent drop this instance from its own child set, so the parent's later Dispose
      // does not dispose it again.
      _rangeOwner.NotifyDisposed(this);

      _comRelease.IfComObjectThenRelease(_com_range);
    }

    /// <summary>
    /// Direction is cast straight to XlDirection, so the numeric values of the two enums must
    /// match. On failure any COM range already obtained is released before the wrapped exception is
    /// thrown, since no wrapper owns it yet.
    /// </summary>
    public IRange End(Direction direction)
    {
      Microsoft.Office.Interop.Excel.Range com_range = null;

      try
      {
        com_range = _com_range.End[(Microsoft.Office.Interop.Excel.XlDirection) direction];
        var range = new Range(this, com_range, _threadContextGateway, _comRelease, _dispatcherGuard);
        _cachedRanges.Add(range);
        return range;
      }
      catch (Exception exception)
      {
        _comRelease.IfComObjectThenRelease(com_range);
        throw ExceptionWrapper.WrapException(exception);
      }
    }

    /// <summary>
    /// address is passed as-is to Range[...], so Excel resolves it relative to this range: on a
    /// range starting at B2, the address "A1" yields cell B2.
    /// </summary>
    public IRange GetRange(object address)
    {
      Microsoft.Office.Interop.Excel.Range com_range = null;
      var success = false;

      try
      {
        com_range = _com_range.Range[address];
        var range = new Range(this, com_range, _threadContextGateway, _comRelease, _dispatcherGuard);
        _cachedRanges.Add(range);
        success = true;
        return range;
      }
      catch (Exception exception)
      {
        throw ExceptionWrapper.WrapException(exception);
      }
      finally
      {
        // success is set only after the child is stored, so this release happens only on paths
        // where no wrapper took ownership of the COM range.
        if (!success) Marshal.IfComObjectThenRelease(com_range);
      }
    }

    /// <summary>
    /// Removes a span from the per-call set; a span not in the set, such as the whole-text span
    /// from Characters(), leaves it unchanged.
    /// </summary>
    public void NotifyDisposed(Characters characters)
    {
      _cachedCharacters.Remove(characters);
    }

    /// <summary>
    /// Called from a child Range's Dispose; lazily built children such as Rows were never added to
    /// _cachedRanges, so their notice leaves the set unchanged.
    /// </summary>
    public void NotifyDisposed(Range range)
    {
      _cachedRanges.Remove(range);
    }

    public void Select()
    {
      try
      {
        _com_range.Select();
      }
      catch (Exception exception)
      {
        throw ExceptionWrapper.WrapException(exception);
      }
    }

    /// <summary>
    /// Hands out the wrapped COM range itself without adding a reference; the caller must not
    /// release it, and it stops being usable once this Range is disposed.
    /// </summary>
    [DebuggerStepThrough]
    internal Microsoft.Office.Interop.Excel.Range UnwrapUnsafe()
    {
      return _com_range;
    }
  }
}
