/*
 * Writes the raw data given to the constructor into a workbook range that the user selects.
 * ExecuteAsync first awaits the range service for a selection. It then picks the write target and
 * converts the data to Excel primitives. Finally it writes them and reports the range and named
 * range that the writer returned.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Data;
using Dratanor.Excel.Augmentation;
using Grunt.Sources.Excel;

namespace Dratanor.Oak.Core.DataConnections.Establishment;

public sealed class WorkbookEstablishConnectionOperation : IWorkbookAsyncOperation<EstablishConnectionResult>
{
	private readonly IExcelWriter _excelWriter;
	private readonly IRangeService _rangeService;
	private readonly RawData<ContentCell> _rawData;

	public WorkbookEstablishConnectionOperation(IRangeService rangeService, IExcelWriter excelWriter, RawData<ContentCell> rawData)
	{
		_rangeService = rangeService;
		_excelWriter = excelWriter;
		_rawData = rawData;
	}

	/// <summary>
	/// Reuses the selection as is only when the data's column and row counts equal the selected
	/// range's. Otherwise it anchors the data at the selection's top-left cell. For example, a 4×5
	/// selection starting at column 2, row 3 with 3×2 data gives end column 2+3-1=4 and end row
	/// 3+2-1=4.
	/// </summary>
	private IAddressDefinition ComputeWriteAddress(RangeSelection rangeSelection, RawData<ContentCell> rawData)
	{
		var matchesDimensions = rawData.Columns.Length == rangeSelection.RangeAddress.RangeDefinition.ColumnCount
								&& rawData.Rows.Length == rangeSelection.RangeAddress.RangeDefinition.RowCount;

		// A named range is preferred over the plain address, but only when the dimensions fit. A
		// mismatched write therefore drops the name and targets a bare address.
		if(rangeSelection.NamedRange is not null && matchesDimensions)
		{
			return rangeSelection.NamedRange;
		}

		if(matchesDimensions)
		{
			return rangeSelection.RangeAddress;
		}

		// The resized range stays on the selection's worksheet, and its size follows the data
		// rather than the selection.
		var worksheet = rangeSelection.RangeAddress.Worksheet;

		var startColumn = rangeSelection.RangeAddress.RangeDefinition.StartColumn;
		var startRow = rangeSelection.RangeAddress.RangeDefinition.StartRow;
		var endColumn = startColumn + rawData.Columns.Length - 1;
		var endRow = startRow + rawData.Rows.Length - 1;

		var range = new RangeDefinition(startColumn, startRow, endColumn, endRow);
		return new RangeAddressDefinition(worksheet, range);
	}

	public async Task<EstablishConnectionResult> ExecuteAsync(IWorkbook workbook)
	{
		// The selection must finish before the write address can be worked out, so the awaits run
		// in order.
		var rangeSelection = await _rangeService.SelectRangeAsync(workbook);

		var writeAddress = ComputeWriteAddress(rangeSelection, _rawData);

		var excelPrimitives = DataModule.CreateExcelPrimitives(_rawData);
		var writeResult = _excelWriter.Write(workbook, writeAddress, excelPrimitives);

		return new EstablishConnectionResult(
			writeResult.Range,
			writeResult.NamedRange
		);
	}
}
