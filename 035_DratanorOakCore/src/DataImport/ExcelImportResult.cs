/*
 * Holds imported cell data together with per-column and per-row hidden flags.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DataImport;

public record ExcelImportResult : IExcelImportResult
{
	public ExcelImportResult(RawData<ContentCell> data, bool[] columnHidden, bool[] rowHidden)
	{
		Data = data;
		ColumnHidden = columnHidden;
		RowHidden = rowHidden;
	}

	public RawData<ContentCell> Data { get; }

	/// <summary>
	/// The constructor stores both arrays by reference, so later changes made by the caller remain
	/// visible here.
	/// </summary>
	public bool[] ColumnHidden { get; }

	public bool[] RowHidden { get; }
}
