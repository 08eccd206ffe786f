/*
 * Connects a data-driven page object to an Excel workbook and returns a new Excel-backed data
 * service alongside the page object's current one. Both public methods follow the same path. They
 * look up the page object's result, bake its data from structure, and run a workbook operation
 * through the Excel execution manager. They then build a key map from the baked data to the data
 * that ends up keyed by the workbook, and wrap that data in a fresh data service. Push writes the
 * page object's data into the workbook, while Replace imports what the workbook already contains.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Reading.Excel;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.DataImport;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Excel.Augmentation;
using Grunt.Sources.Excel;
using static Dratanor.Foundation.ObjectExtensions;
using Range = Dratanor.Data.Primitives.Excel.Range;

namespace Dratanor.Oak.Core.DataConnections.Establishment;

public sealed class ExcelWorkbookConnector : IExcelWorkbookConnector
{
	private readonly IExcelDataServiceFactory _dataServiceFactory;
	private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
	private readonly IDataTransformationService _dataTransformationService;
	private readonly IExcelApplicationExecutionManager _excelApplicationExecutionManager;
	private readonly IExcelImporter _excelImporter;
	private readonly IExcelWriter _excelWriter;
	private readonly IFileService _fileService;
	private readonly IRangeService _rangeService;
	private readonly IResultInspector _resultInspector;

	public ExcelWorkbookConnector(
		IFileService fileService,
		IResultInspector resultInspector,
		IDataTransformationService dataTransformationService,
		IExcelApplicationExecutionManager excelApplicationExecutionManager,
		IExcelDataServiceFactory dataServiceFactory,
		IRangeService rangeService,
		IExcelWriter excelWriter,
		IExcelImporter excelImporter,
		IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator)
	{
		_fileService = fileService;
		_resultInspector = resultInspector;
		_dataTransformationService = dataTransformationService;
		_excelApplicationExecutionManager = excelApplicationExecutionManager;
		_dataServiceFactory = dataServiceFactory;
		_rangeService = rangeService;
		_excelWriter = excelWriter;
		_excelImporter = excelImporter;
		_dataServiceKeyGenerator = dataServiceKeyGenerator;
	}

	/// <summary>
	/// Stacks the rows into dense external data stamped with the current UTC time, then into
	/// overridable and composite layers. A new unique key is drawn from the generator on every
	/// call, so each connection gets a distinct service key.
	/// </summary>
	private ExcelDataService CreateNewExcelDataService(
		IExcelImportDefinition importDefinition,
		RawData<ContentCell> data)
	{
		var blendableData = new ExternalData(data.ToDenseDataStorage(), DateTime.UtcNow);
		var overridableData = new ExternalOverridableData(blendableData);

		var key = _dataServiceKeyGenerator.GetNext();
		var compositeData = new CompositeData(overridableData);

		return ExcelDataService.Create(key, importDefinition, compositeData);
	}

	/// <summary>
	/// Each bound is shifted up by one, so a definition with StartColumn 0, EndColumn 2, StartRow 0
	/// and EndRow 4 becomes columns 1 to 3 and rows 1 to 5 on the named worksheet.
	/// </summary>
	private static SpecificExcelRange CreateSpecificRange(RangeAddressDefinition rangeAddressDefinition)
	{
		var rd = rangeAddressDefinition.RangeDefinition;
		var l = new Range(
			new ConstrainedColumnSpan(rd.StartColumn + 1, rd.EndColumn + 1),
			new ConstrainedRowSpan(rd.StartRow + 1, rd.EndRow + 1));

		return new SpecificExcelRange(
			rangeAddressDefinition.Worksheet,
			l);
	}

	/// <summary>
	/// Rekeys the rows and columns of the raw data so they follow the import definition's key
	/// mapping strategy for the target range. The data's cells are left as they are, and the result
	/// is what the key map is later built against.
	/// </summary>
	private RawData<ContentCell> RemapDataKeys(
		RangeAddressDefinition rangeAddress,
		RawData<ContentCell> rawData,
		IExcelImportDefinition importDefinition)
	{
		var range = CreateSpecificRange(rangeAddress);

		var dataKeyMappingStrategy = importDefinition.GetDataKeyMappingStrategy();

		// Every column and every row of the range is marked as used, one flag per column or row,
		// so the strategy creates a definition for each of them.
		var columnUsage = Enumerable.Repeat(true, range.Range.Columns.Count)
			.Pipe(ImmutableArray.CreateRange);

		var rowUsage = Enumerable.Repeat(true, range.Range.Rows.Count)
			.Pipe(ImmutableArray.CreateRange);

		// Definitions are generated in A1 reference style for both dimensions.
		var columns = dataKeyMappingStrategy.CreateColumnDefinitions(range.Range.Columns, columnUsage, XlReferenceStyle.A1);

		var rows = dataKeyMappingStrategy.CreateRowDefinitions(range.Range.Rows, rowUsage, XlReferenceStyle.A1);

		return rawData.WithDimensionDefinitions(columns, rows);
	}

	/// <summary>
	/// Returns null when the page object has no data-driven result or its data cannot be baked.
	/// Otherwise it writes the baked data into the workbook and gets back where it was placed: the
	/// range address and a data table name.
	/// </summary>
	public async Task<ExcelConnectionResult?> PushConnectAsync(PageObjectKey pageObjectKey, string workbookPath)
	{
		var pageResult = _resultInspector.FindPageObjectResult<IDataDrivenPageObjectResult>(pageObjectKey);
		if (pageResult is null) return null;

		var currentDataService = pageResult.DataService;

		var filePath = _fileService.GetFilePath(workbookPath);
		var data = _dataTransformationService.BakeFromStructure(pageObjectKey);
		if (data is null) return null;
		var operation = new WorkbookEstablishConnectionOperation(_rangeService, _excelWriter, data);
		var configuration = new ExecutionConfiguration(filePath);

		var (rangeAddress, dataTableName) =
			await _excelApplicationExecutionManager.ExecuteAsync(operation, configuration);

		// The import definition must exist before remapping, because RemapDataKeys takes its key
		// mapping strategy from it.
		var importDefinition = DataConnectionModule.CreateImportDefinition(filePath, rangeAddress, dataTableName);

		var transformedData = RemapDataKeys(rangeAddress, data, importDefinition);

		// The map is built from the data's original keys to the keys derived from the workbook
		// range.
		var dataKeyMap = DataConnectionModule.CreateDataKeyMap(data, transformedData);

		return new ExcelConnectionResult(
			CreateNewExcelDataService(importDefinition, transformedData),
			currentDataService,
			dataKeyMap);
	}

	/// <summary>
	/// Unlike PushConnectAsync, nothing is written to the workbook; the operation itself yields the
	/// import definition and the imported data. The baked page data is still required, and a null
	/// bake returns null, because it is the source side of the key map.
	/// </summary>
	public async Task<ExcelConnectionResult?> ReplaceConnectAsync(PageObjectKey pageObjectKey, string workbookPath)
	{
		var pageResult = _resultInspector.FindPageObjectResult<IDataDrivenPageObjectResult>(pageObjectKey);
		if (pageResult is null) return null;

		var currentDataService = pageResult.DataService;

		var filePath = _fileService.GetFilePath(workbookPath);

		var data = _dataTransformationService.BakeFromStructure(pageObjectKey);
		if (data is null) return null;

		var operation = new WorkbookReplaceConnectionOperation(_rangeService, _fileService, _excelImporter);
		var configuration = new ExecutionConfiguration(filePath);

		var (importDefinition, transformedData) =
			await _excelApplicationExecutionManager.ExecuteAsync(operation, configuration);

		var dataKeyMap = DataConnectionModule.CreateDataKeyMap(data, transformedData);

		return new ExcelConnectionResult(
			CreateNewExcelDataService(importDefinition, transformedData),
			currentDataService,
			dataKeyMap);
	}
}
