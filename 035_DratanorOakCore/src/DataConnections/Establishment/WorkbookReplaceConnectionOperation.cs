/*
 * Reads data back from a workbook range that the user selects, for replacing a connection's data.
 * ExecuteAsync awaits the range service for a selection. It then builds an import definition from
 * the workbook's file path and the selected address and name. That definition is used at once to
 * import the data, and both are returned together.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.DataImport;
using Dratanor.Excel.Augmentation;
using Grunt.Sources.Excel;

namespace Dratanor.Oak.Core.DataConnections.Establishment;

internal class WorkbookReplaceConnectionOperation : IWorkbookAsyncOperation<ReplaceConnectionResult>
{
	private readonly IExcelImporter _excelImporter;
	private readonly IFileService _fileService;
	private readonly IRangeService _rangeService;

	public WorkbookReplaceConnectionOperation(IRangeService rangeService, IFileService fileService, IExcelImporter excelImporter)
	{
		_rangeService = rangeService;
		_fileService = fileService;
		_excelImporter = excelImporter;
	}

	public async Task<ReplaceConnectionResult> ExecuteAsync(IWorkbook workbook)
	{
		var rangeSelection = await _rangeService.SelectRangeAsync(workbook);

		// The file path comes from the workbook's FullName through the file service, so the
		// definition records where the workbook lives as well as the selected range.
		var importDefinition = DataConnectionModule.CreateImportDefinition(
			_fileService.GetFilePath(workbook.FullName),
			rangeSelection.RangeAddress,
			rangeSelection.NamedRange
		);

		// The import reads from the workbook that is already open, rather than reopening the file.
		var data = _excelImporter.Import(
			importDefinition,
			workbook
		);

		return new ReplaceConnectionResult(
			importDefinition,
			data
		);
	}
}
