/*
 * Wraps one Excel COM worksheet behind IWorksheet and acts as IRangeOwner for the Range wrappers
 * it creates. Columns, Rows, Names and the parent workbook are held in LazyDisposableComObject
 * fields. Ranges obtained by address stay in _cachedRanges until they report back through
 * NotifyDisposed or the sheet is disposed. The Change observable turns each COM change event into
 * a RangeDefinition built from four numbers, so subscribers get values rather than a COM range.
 * Dispose releases cached ranges first, then the lazy holders, then the COM worksheet.
 */
namespace Dratanor.Excel
{
	using Dratanor.Foundation;
	using Dratanor.Office;
	using Dratanor.Office.InteropServices;
	using Dratanor.Office.Modules;
	using System;
	using System.Collections.Generic;
	using System.Collections.Immutable;
	using System.Linq;
	using System.Runtime.InteropServices;

	using Excel = Microsoft.Office.Interop.Excel;
	using CoreRangeDefinition = Dratanor.Office.RangeDefinition;

	public sealed class Worksheet : IWorksheet, IRangeOwner
	{
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean();

		private readonly IObservable<CoreRangeDefinition> _changeObservable;
		private readonly LazyDisposableComObject<Excel.Range, Range> _columns;
		private readonly Excel.Worksheet _com_worksheet;
		private readonly IComRelease _comRelease;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly LazyDisposableComObject<Excel.Names, NameCollection> _names;
		private readonly LazyDisposableComObject<object, Workbook> _parent;
		private readonly LazyDisposableComObject<Excel.Range, Range> _rows;
		private readonly IThreadContextGateway _threadContextGateway;
		/// <summary>
		/// Holds only ranges created by Range(address); the Columns and Rows wrappers are owned by
		/// their lazy holders instead.
		/// </summary>
		private readonly HashSet<Range> _cachedRanges = new HashSet<Range>();

		public Worksheet(Excel.Worksheet com_worksheet, IThreadContextGateway threadContextGateway, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
		{
			_com_worksheet = com_worksheet;
			_threadContextGateway = threadContextGateway;
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;

			_columns = new LazyDisposableComObject<Excel.Range, Range>(
				getter: () => com_worksheet.Columns,
				wrap: r => new Range(this, r, threadContextGateway, comRelease, dispatcherGuard),
				dispatcherGuard: dispatcherGuard);

			_names = new LazyDisposableComObject<Excel.Names, NameCollection>(
				getter: () => com_worksheet.Names,
				wrap: n => new NameCollection(n, threadContextGateway, comRelease, dispatcherGuard),
				dispatcherGuard: dispatcherGuard);

			// Parent is typed object on the COM side and is cast to Excel.Workbook in the wrap
			// delegate. This builds a Workbook wrapper of its own, which this sheet disposes in
			// Dispose.
			_parent = new LazyDisposableComObject<object, Workbook>(
				getter: () => com_worksheet.Parent,
				wrap: p => new Workbook((Excel.Workbook)p, threadContextGateway, comRelease, dispatcherGuard),
				dispatcherGuard: dispatcherGuard);

			_rows = new LazyDisposableComObject<Excel.Range, Range>(
				getter: () => com_worksheet.Rows,
				wrap: r => new Range(this, r, threadContextGateway, comRelease, dispatcherGuard),
				dispatcherGuard: dispatcherGuard);

			_changeObservable = this.CreateChangeObservable();
		}

		public IObservable<CoreRangeDefinition> Change
		{
			get { return _changeObservable; }
		}
		public IRange Columns
		{
			get { return _columns.GetValue(); }
		}
		internal Excel.Worksheet ComWorksheet
		{
			get { return _com_worksheet; }
		}
		public String Name
		{
			get
			{
				try
				{
					return _com_worksheet.Name;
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
					_com_worksheet.Name = value;
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}
		public INameCollection Names
		{
			get { return _names.GetValue(); }
		}
		public IWorkbook Parent
		{
			get { return _parent.GetValue(); }
		}
		public IRange Rows
		{
			get { return _rows.GetValue(); }
		}
		/// <summary>
		/// Each COM Change callback sets the thread context and reads the changed range's position
		/// and size through a short-lived Range wrapper. It then calls the subscriber with the
		/// resulting values.
		/// </summary>
		private IObservable<CoreRangeDefinition> CreateChangeObservable()
		{
			return EventModule.FromEvent<Excel.DocEvents_ChangeEventHandler, CoreRangeDefinition>
				(handler =>
				 {
					 return com_range =>
					 {
						 _threadContextGateway.SetThreadContext();

						 Range range = null;
						 CoreRangeDefinition args = null;

						 try
						 {
							 range = new Range(this, com_range, _threadContextGateway, _comRelease, _dispatcherGuard);
							 // Values are passed in the order column, row, column count, row
							 // count.
							 args = new CoreRangeDefinition(range.Column, range.Row, range.Columns.Count, range.Rows.Count);
						 }
						 finally
						 {
							 // The wrapper is disposed before the subscriber runs. If building it
							 // or reading a value throws, the exception leaves the callback and
							 // the subscriber is not called.
							 range?.Dispose();
						 }

						 handler(args);
					 };
				 },
				 x => new System.Runtime.InteropServices.ComAwareEventInfo(typeof(Excel.DocEvents_Event), "Change").AddEventHandler(_com_worksheet, x),
				 x => new System.Runtime.InteropServices.ComAwareEventInfo(typeof(Excel.DocEvents_Event), "Change").RemoveEventHandler(_com_worksheet, x));
		}
		/// <summary>
		/// The range at an address on this sheet, such as "B3:D4"; the sheet owns it until it is
		/// disposed.
		/// </summary>
		public IRange Range(object address)
		{
			// success turns true only after the wrapper is in _cachedRanges. Any failure before
			// that, including one in the Range constructor, releases the COM range in the finally.
			Excel.Range com_range = null;
			var success = false;

			try
			{
				com_range = _com_worksheet.Range[address];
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
				if (!success) _comRelease.IfComObjectThenRelease(com_range);
			}
		}

		/// <summary>
		/// Called with a Range this sheet owns, removing it from _cachedRanges; HashSet.Remove
		/// ignores a range not in the set.
		/// </summary>
		void IRangeOwner.NotifyDisposed(Range range)
		{
			_cachedRanges.Remove(range);
		}

		public void Activate()
		{
			try
			{
				_com_worksheet.Activate();
			}
			catch (Exception exception)
			{
				throw ExceptionWrapper.WrapException(exception);
			}
		}
		public void Dispose()
		{
			if (_isDisposed.CompareExchangeTo(true))
				return;

			// Copies and clears the set before disposing, so any NotifyDisposed call a range makes
			// while disposing cannot modify the set during the loop.
			var rangeSet = _cachedRanges.ToImmutableArray();
			_cachedRanges.Clear();

			foreach (var range in rangeSet)
				range.Dispose();

			// Lazy holders are disposed after the cached ranges and before the COM worksheet is
			// released.
			_rows.Dispose();
			_parent.Dispose();
			_names.Dispose();
			_columns.Dispose();

			_comRelease.IfComObjectThenRelease(_com_worksheet);
		}
	}
}
