/*
 * Immutable description of a rectangle on a named sheet: a full name, a sheet name, and column and
 * row spans, all of which must be non-null at construction. ToExcelRange formats the spans as
 * first column, first row, a colon, then last column and last row, and the debugger display shows
 * that text.
 */
using System.Diagnostics;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Helpers;

namespace Dratanor.Excel.DTO
{
	[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
	public sealed class SafeRange
	{
		public SafeRange(string fullName, string sheetName, IColumnDimensionSpan columns, IRowDimensionSpan rows)
		{
			FullName = fullName ?? throw new System.ArgumentNullException(nameof(fullName));
			SheetName = sheetName ?? throw new System.ArgumentNullException(nameof(sheetName));
			Columns = columns ?? throw new System.ArgumentNullException(nameof(columns));
			Rows = rows ?? throw new System.ArgumentNullException(nameof(rows));
		}

		public IColumnDimensionSpan Columns { get; }
		public string FullName { get; }
		public IRowDimensionSpan Rows { get; }
		public string SheetName { get; }

		private string DebuggerDisplay => ToExcelRange();

		public string ToExcelRange()
		{
			// The style is fixed to A1 whatever the application uses, and neither the sheet name
			// nor the full name appears in the output.
			var style = XlReferenceStyle.A1;
			var firstColumnName = ExcelHelper.GetColumnName(Columns.Start, style);
			var lastColumnName = ExcelHelper.GetColumnName(Columns.End, style);
			var firstRowName = ExcelHelper.GetRowName(Rows.Start, style);
			var lastRowName = ExcelHelper.GetRowName(Rows.End, style);

			return firstColumnName + firstRowName + ":" + lastColumnName + lastRowName;
		}
	}
}
