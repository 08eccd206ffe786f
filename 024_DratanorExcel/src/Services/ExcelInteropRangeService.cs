/*
 * Converts between Excel COM ranges and the library's range descriptions. ResolveAddress turns a
 * hint into a sheet name plus row and column spans: a SpecificExcelRange passes through unchanged,
 * while a NamedRange is looked up in the rented workbook's Names. ParseRange goes the other way,
 * preferring the range's defined name and falling back to its address. Each method releases the
 * COM objects it obtains in a finally block.
 */
using System;
using System.Collections.Immutable;
using Logger = Dratanor.Logging.Logger;

using Microsoft.Office.Interop.Excel;

using Dratanor.Office.InteropServices;

using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Readers.Excel.Exceptions;


namespace Dratanor.Excel.Services
{
	using Name = Microsoft.Office.Interop.Excel.Name;
	using Range = Microsoft.Office.Interop.Excel.Range;
	using Application = Microsoft.Office.Interop.Excel.Application;
	using Workbook = Microsoft.Office.Interop.Excel.Workbook;
	using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;

	public sealed class ExcelInteropRangeService : Data.Excel.IExcelRangeService
	{
		private SpecificExcelRange GetSpecificRange(IRentedWorkbook rentedWorkbook, NamedRange rangeHint)
		{
			if(rangeHint == null)
			{
				throw new ArgumentNullException(nameof(rangeHint));
			}

			var com_workbook = rentedWorkbook.UnwrapUnsafe();
			Application excelApp = null;
			Names names = null;
			Name name = null;
			Range range = null;
			try
			{
				excelApp = com_workbook.Application;
				names = com_workbook.Names;
				// Looked up on the rented workbook's Names, so only names from that workbook can
				// match FullName.
				name = names.Item(rangeHint.FullName);

				// A workbook-scoped hint that Item matched to a sheet-scoped name falls back to
				// scanning all names for one whose Name equals FullName exactly.
				if(rangeHint.Scope == Scope.Workbook && ParseNameScope(name) == NameScope.Worksheet)
				{
					range = ResolveWorkbookNamedRange(names, rangeHint);
				}
				else
				{
					range = name.RefersToRange;
				}

				return ParseSpecificRange(range);
			}
			catch
			{
				throw new InvalidNamedRangeException($"Could not find the named range [{rangeHint.FullName}]");
			}
			finally
			{
				Marshal.IfComObjectThenRelease(range);
				Marshal.IfComObjectThenRelease(name);
				Marshal.IfComObjectThenRelease(names);
				Marshal.IfComObjectThenRelease(excelApp);
			}
		}

		private SpecificExcelRange ParseSpecificRange(Range com_range)
		{
			if(com_range == null)
			{
				throw new ArgumentNullException(nameof(com_range));
			}

			Worksheet com_worksheet = null;
			Range com_columns = null;
			Range com_rows = null;
			dynamic com_workbook = null;
			try
			{
				com_worksheet = com_range.Worksheet;
				com_workbook = com_worksheet.Parent;
				// The cast throws if the sheet's parent is not a Workbook, so such a range is
				// rejected before any spans are built.
				Workbook validateCast = (Workbook)com_workbook;

				com_columns = com_range.Columns;
				com_rows = com_range.Rows;

				var worksheet = com_worksheet.Name;
				var firstColumn = com_range.Column;
				// Spans are inclusive: a range starting at column 3 with 3 columns and at row 2
				// with 9 rows gives columns 3..5 and rows 2..10.
				var lastColumn = firstColumn + com_columns.Count - 1;
				var firstRow = com_range.Row;
				var lastRow = firstRow + com_rows.Count - 1;

				// Both spans get an empty second list, so only the rectangle itself is described.
				var columns = new ConstrainedColumnSpan(new ExcelSpan(firstColumn, lastColumn), ImmutableArray<ExcelSpan>.Empty);
				var rows = new ConstrainedRowSpan(new ExcelSpan(firstRow, lastRow), ImmutableArray<ExcelSpan>.Empty);

				var currentRange = new Data.Primitives.Excel.Range(columns, rows);

				return new SpecificExcelRange(worksheet, currentRange);
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_rows);
				Marshal.IfComObjectThenRelease(com_columns);
				Marshal.IfComObjectThenRelease(com_workbook);
				Marshal.IfComObjectThenRelease(com_worksheet);
			}
		}

		private Range ResolveWorkbookNamedRange(Names com_names, NamedRange rangeHint)
		{
			if(rangeHint.Scope != Scope.Workbook)
			{
				throw new InvalidOperationException("This method is preserved for workbook scoped named ranges");
			}

			// Each Name is released in its own iteration, including the one whose RefersToRange is
			// returned; no match throws InvalidNamedRangeException.
			var names = com_names.GetEnumerator();
			while(names.MoveNext())
			{
				Name name = null;
				try
				{
					name = (Name)names.Current;
					var nameName = name.Name;
					if(rangeHint.FullName == nameName)
					{
						return name.RefersToRange;
					}
				}
				finally
				{
					Marshal.IfComObjectThenRelease(name);
				}
			}

			throw new InvalidNamedRangeException("Could not find the named range [" + rangeHint.FullName + "]");
		}

		private bool TryParseNamedRange(Range com_range, out NamedRange namedRange)
		{
			Name com_name = null;
			try
			{
				// Range.Name throws when the range has no defined name; the catch turns that, or
				// any other failure, into false with a null result.
				com_name = com_range.Name;
				string name = com_name.Name;

				namedRange = new NamedRange(name);
				return true;
			}
			catch
			{
				namedRange = null;
				return false;
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_name);
			}
		}

		public NameScope ParseNameScope(Name com_name)
		{
			if(com_name == null)
			{
				throw new ArgumentNullException(nameof(com_name));
			}

			object com_parent = com_name.Parent;
			try
			{
				// Only Workbook and Worksheet parents are accepted; anything else is logged and
				// thrown as InvalidOperationException.
				if(com_parent is Workbook)
				{
					return NameScope.Workbook;
				}
				else if(com_parent is Worksheet)
				{
					return NameScope.Worksheet;
				}
				else
				{
					Logger.Log(new NotSupportedException("Tried to parse a named range, but scope was neither workbook or worksheet"));
					throw new InvalidOperationException("Couldn't parse named range: Unknown name scope");
				}
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_parent);
			}
		}

		public IExcelRange ParseRange(Range com_range)
		{
			NamedRange name;
			// A defined name takes precedence over the address whenever the range has one.
			if(TryParseNamedRange(com_range, out name))
			{
				return name;
			}

			return ParseSpecificRange(com_range);
		}

		public SpecificExcelRange ResolveAddress(IRentedWorkbook rentedWorkbook, IExcelRange rangeHint)
		{
			if(rangeHint == null)
			{
				throw new ArgumentNullException(nameof(rangeHint));
			}

			if(rangeHint is SpecificExcelRange specificRangeHint)
			{
				return specificRangeHint;
			}

			if(rangeHint is NamedRange namedRangeHint)
			{
				return GetSpecificRange(rentedWorkbook, namedRangeHint);
			}

			// Any other IExcelRange type is rejected.
			throw new NotSupportedException($"Unknown range hint type: [{rangeHint.GetType()}]");
		}
	}
}
