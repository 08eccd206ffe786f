using System.Collections.Immutable;
using Dratanor.Data.Excel.Readers;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Excel.Services;
using Dratanor.Data.Readers.Excel;
using Dratanor.Excel.Augmentation;
using ExcelRangeResolver = Dratanor.Data.Excel.Services.IExcelRangeResolver;

namespace Dratanor.Oak.Core.DataImport;

/// <summary>
/// Reads a request of the Excel data importer (one workbook, several ranges) as the Excel importer reads one range:
/// the workbook is found open or opened once through the import session's workbook resolver, and each range is
/// resolved in it, checked against the range validator's limits and read by the reader its size calls for. A range
/// that fails is a faulted component (a missing worksheet as the importer names it); a workbook that cannot be had faults the whole result. The request carries no
/// reading strategy (the readers it was written for had none), so its ranges are resolved by the default one.
/// </summary>
public sealed class ExcelImportSessionDataReader : Dratanor.Data.Readers.Excel.IExcelDataReader
{
    private readonly IExcelImportSessionWorkbookResolverFactory _workbookResolverFactory;
    private readonly ExcelRangeResolver _rangeResolver;
    private readonly IExcelDataReaderResolver _readerResolver;
    private readonly IRangeValidator _rangeValidator;

    public ExcelImportSessionDataReader(
        IExcelImportSessionWorkbookResolverFactory workbookResolverFactory,
        ExcelRangeResolver rangeResolver,
        IExcelDataReaderResolver readerResolver,
        IRangeValidator rangeValidator)
    {
        _workbookResolverFactory = workbookResolverFactory ?? throw new ArgumentNullException(nameof(workbookResolverFactory));
        _rangeResolver = rangeResolver ?? throw new ArgumentNullException(nameof(rangeResolver));
        _readerResolver = readerResolver ?? throw new ArgumentNullException(nameof(readerResolver));
        _rangeValidator = rangeValidator ?? throw new ArgumentNullException(nameof(rangeValidator));
    }

    public IExcelReadResult Read(IExcelReadRequest request)
    {
        try
        {
            using var workbookResolver = _workbookResolverFactory.Create();
            var workbook = workbookResolver.Resolve(request.FilePath, CancellationToken.None);
            return ExcelReadResult.FromSuccess(request.Components.Select(component => Read(workbook, component)).ToImmutableArray());
        }
        catch (Exception e)
        {
            return ExcelReadResult.FromError(e, request);
        }
    }

    private IExcelReadResultComponent Read(IWorkbook workbook, IExcelReadRequestComponent component)
    {
        try
        {
            var parameters = new ExcelReadParameters(component.MappingStrategy, component.ReadingInstruction, DefaultExcelReadingStrategy.Default,
                component.PruningStrategy, component.ScenarioValues, _rangeValidator.MaxColumns, _rangeValidator.MaxRows, _rangeValidator.MaxCells);
            var address = _rangeResolver.Resolve(workbook, component.Range, parameters.ReadingStrategy);
            var rangeDefinition = address.RangeDefinition;
            ExcelRangeValidator.ValidateRange(rangeDefinition.RowCount, rangeDefinition.ColumnCount, parameters);
            var worksheet = workbook.GetWorksheet(address.Worksheet) ?? throw new Dratanor.Data.Readers.Excel.Exceptions.WorksheetNotFoundException(address.Worksheet);
            var data = _readerResolver.Resolve(rangeDefinition, parameters.ReadingInstruction).Read(worksheet.GetRange(rangeDefinition), parameters);
            return ExcelReadResultComponent.FromSuccess(data, component);
        }
        catch (Exception e)
        {
            return ExcelReadResultComponent.FromError(e, component);
        }
    }
}
