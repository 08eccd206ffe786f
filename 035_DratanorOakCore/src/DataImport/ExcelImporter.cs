/*
 * Reads one range from a resolved workbook: it derives read parameters capped by the validator's
 * column, row and cell limits, resolves the requested range with the reading strategy into a
 * worksheet and concrete range, checks its size, picks a reader for that range and instruction,
 * and reads the cells.
 */
using Dratanor.Data;
using Dratanor.Data.Excel.Readers;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Excel.Services;
using Dratanor.Data.Exceptions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Excel.Augmentation;
using Grunt.Sources.Excel;

namespace Dratanor.Oak.Core.DataImport;

public sealed class ExcelImporter : IExcelImporter
{
	private readonly IExcelDataReaderResolver _excelDataReaderResolver;
	private readonly IExcelRangeResolver _rangeResolver;
	private readonly IRangeValidator _rangeValidator;

	public ExcelImporter(IExcelDataReaderResolver excelDataReaderResolver, IExcelRangeResolver rangeResolver, IRangeValidator rangeValidator)
	{
		_excelDataReaderResolver = excelDataReaderResolver;
		_rangeResolver = rangeResolver;
		_rangeValidator = rangeValidator;
	}

	public RawData<ContentCell> Import(IExcelImportDefinition importDefinition, IWorkbook workbook)
	{
		var excelRange = importDefinition.Address.Range;
		var readingStrategy = importDefinition.ReadingStrategy;

		var excelReadingParameters = importDefinition.ToReadParameters(maxColumns: _rangeValidator.MaxColumns, maxRows: _rangeValidator.MaxRows, _rangeValidator.MaxCells);
		var addressDefinition = _rangeResolver.Resolve(workbook, excelRange, readingStrategy);
		var rangeDefinition = addressDefinition.RangeDefinition;
		// Size is checked before any worksheet lookup or cell read, so an oversize range fails
		// without touching the sheet.
		ExcelRangeValidator.ValidateRange(rangeDefinition.RowCount, rangeDefinition.ColumnCount, excelReadingParameters);
		var excelDataReader = _excelDataReaderResolver.Resolve(rangeDefinition, excelReadingParameters.ReadingInstruction);
		var worksheet = workbook.GetWorksheet(addressDefinition.Worksheet);
		// A resolved address may name a worksheet the workbook lacks; that surfaces as a dedicated
		// exception.
		if (worksheet is null) throw new WorksheetMissingException(addressDefinition.Worksheet);
		var range = worksheet.GetRange(rangeDefinition);
		return excelDataReader.Read(range, excelReadingParameters);
	}
}
