/*
 * Builds a data service from an Excel selection copied to the clipboard. Both public create
 * methods go through CreateDataService. It reads the clipboard, rejects ranges over the
 * validator's column, row or cell limits, and tries to take the data straight from the clipboard's
 * SpreadsheetML document when one is present. If that gives no data, the Excel data fetcher reads
 * it using an import definition built from the workbook and the range. The result gets a fresh key
 * and is wrapped either as embedded data or as an Excel service holding the import definition.
 */
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Reading.Excel;
using Dratanor.Data.Readers.Clipboard;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Readers.SpreadsheetML;
using Dratanor.Logging;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DataImport;
using Dratanor.Oak.Core.Exceptions;
using System.Threading.Tasks;

using DataImportResult = Dratanor.Data.DataImportResult;
using DataLimitExceededException = Dratanor.Oak.Core.Data.Exceptions.DataLimitExceededException;

namespace Dratanor.Oak.Core.DataConnections;

public sealed class ExcelDataServiceFactory : IExcelDataServiceFactory
{
    private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
    private readonly IExcelAddressResolver _excelAddressResolver;
    private readonly IExcelClipboardReader _excelClipboardReader;
    private readonly IExcelDataFetcher _excelDataFetcher;
    private readonly IRangeValidator _rangeValidator;
    private readonly ISpreadsheetMLReader _spreadsheetMLReader;

    public ExcelDataServiceFactory(
        IExcelClipboardReader excelClipboardReader,
        IExcelAddressResolver excelAddressResolver,
        ISpreadsheetMLReader spreadsheetMLReader,
        IRangeValidator rangeValidator,
        IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator,
        IExcelDataFetcher excelDataFetcher)
    {
        _excelClipboardReader = excelClipboardReader;
        _excelAddressResolver = excelAddressResolver;
        _spreadsheetMLReader = spreadsheetMLReader;
        _rangeValidator = rangeValidator;
        _dataServiceKeyGenerator = dataServiceKeyGenerator;
        _excelDataFetcher = excelDataFetcher;
    }

    /// <summary>
    /// Returns a null service with empty structure properties when the clipboard held nothing. An
    /// unsaved workbook throws UnsavedFileException, and an oversized range throws
    /// DataLimitExceededException before any data is read.
    /// </summary>
    private async Task<(IDataService? DataService, StructureProperties StructureProperties)> CreateDataService(
        DataServiceEmbedState dataServiceEmbedState,
        NumberFormatReading numberFormatReading,
        bool readStructureProperties,
        ReadingInstruction readingInstruction)
    {
        var readExcelResult = await ReadClipboardAsync();
        if (readExcelResult == null)
        {
            return (null, StructureProperties.Empty);
        }
        var (workbook, initialExcelRange, namedRange, xmlSpreadsheet) = readExcelResult;

        // The size check runs on the range exactly as copied, before any named range is resolved.
        ValidateExcelRange(initialExcelRange);

        ExternalData? externalData = null;
        var structureProperties = StructureProperties.Empty;
        // This stays the copied range unless SpreadsheetML reading succeeds, in which case the
        // address resolver's range replaces it.
        IExcelRange excelRange = initialExcelRange;
        if (xmlSpreadsheet != null)
        {
            (externalData, excelRange, structureProperties) = ReadFromXmlSpreadsheet(xmlSpreadsheet, initialExcelRange, namedRange, readingInstruction, readStructureProperties);
        }

        var excelAddress = new ExcelAddress(workbook, excelRange);

        // numberFormatReading overrides whatever the caller's instruction carried. The
        // SpreadsheetML read above received the instruction before this override was applied.
        readingInstruction = readingInstruction.WithNumberFormatReading(numberFormatReading);
        var importDefinition = ExcelImportDefinition
            .Create(excelAddress)
            .WithReadingInstruction(readingInstruction);

        // externalData is still null when there was no SpreadsheetML, when reading it threw, or
        // when a named range may have been missed. In each of these cases the fetcher reads the
        // data from the workbook at the chosen address.
        if (externalData == null)
        {
            if (readStructureProperties)
            {
                (externalData, structureProperties) = await _excelDataFetcher.FetchWithStructureAsync(importDefinition);
            }
            else
            {
                externalData = await _excelDataFetcher.FetchAsync(importDefinition);
            }
        }

        // Each call takes a new key from the generator, so two services created from the same
        // selection still get different keys.
        var key = _dataServiceKeyGenerator.GetNext();
        IDataService service;

        // Embed keeps only the converted data under the key. Otherwise the service keeps the
        // import definition together with the data wrapped as overridable external data.
        if (dataServiceEmbedState == DataServiceEmbedState.Embed)
        {
            var embeddedData = externalData.ToEmbeddedData();
            service = EmbeddedDataService.Create(key, embeddedData);
        }
        else
        {
            var compositeData = new CompositeData(new ExternalOverridableData(externalData));
            service = ExcelDataService.Create(key, importDefinition, compositeData);
        }

        return (service, structureProperties);
    }

    /// <summary>
    /// True only when the clipboard reported no named range while the workbook, or its first
    /// worksheet, defines names. The caller then discards the SpreadsheetML data and falls back to
    /// the fetcher.
    /// </summary>
    private static bool IsPotentiallyMissedNamedRange(NamedRange? namedRange, SpreadsheetMLReadResult result)
    {
        if (namedRange is not null)
        {
            return false;
        }

        return WorkbookHasNamedRanges() || WorksheetHasNamedRanges();


        bool WorkbookHasNamedRanges()
        {
            return result.Workbook.Names.Any();
        }

        bool WorksheetHasNamedRanges()
        {
            return result.Workbook.Worksheets.First().Names.Any();
        }
    }

    /// <summary>
    /// Returns null when the reader finds nothing on the clipboard. A result without a workbook is
    /// treated as an unsaved file. The returned record therefore always has a non-null Workbook.
    /// </summary>
    private async Task<ResolvedExcelClipboardResult?> ReadClipboardAsync()
    {
        var result = await _excelClipboardReader.ReadAsync();
        if (result is null)
        {
            return null;
        }

        if (result.Workbook == null)
        {
            throw new UnsavedFileException();
        }

        var (_, excelRange, namedRange, xmlSpreadsheet) = result;
        return new ResolvedExcelClipboardResult(result.Workbook, excelRange, namedRange, xmlSpreadsheet);
    }

    /// <summary>
    /// A null PartialData (written as null!) signals that no usable data was read, and
    /// CreateDataService checks for it. Exceptions are swallowed and logged, except
    /// HiddenDimensionsException, which is swallowed silently.
    /// </summary>
    private (ExternalData PartialData, IExcelRange ExcelRange, StructureProperties StructureProperties) ReadFromXmlSpreadsheet(
        System.Xml.Linq.XDocument xmlSpreadSheet,
        SpecificExcelRange excelRange,
        NamedRange? namedRange,
        ReadingInstruction readingInstruction,
        bool readStructureProperties)
    {
        try
        {
            var spreadsheetMLReadResult = _spreadsheetMLReader.Read(xmlSpreadSheet, excelRange, readingInstruction, readStructureProperties);
            var resolvedExcelRange = _excelAddressResolver.Resolve(excelRange, namedRange, spreadsheetMLReadResult.Workbook);

            if (IsPotentiallyMissedNamedRange(namedRange, spreadsheetMLReadResult))
            {
                return (null!, resolvedExcelRange, StructureProperties.Empty);
            }

            var dataImportResult = spreadsheetMLReadResult.DataImportResult;
            return (
                new ExternalData(dataImportResult.Data.ToDenseDataStorage(), DateTime.UtcNow),
                resolvedExcelRange,
                dataImportResult.StructureProperties);
        }
        catch (Exception ex)
        {
            if (ex is not HiddenDimensionsException)
            {
                Logger.Log(ex);
            }
        }

        // Reached only after an exception. It returns the original copied range with empty
        // structure properties.
        return (null!, excelRange, StructureProperties.Empty);
    }

    /// <summary>
    /// Checks columns, then rows, then total cells. For example, with MaxColumns 100, MaxRows 1000
    /// and MaxCells 50000, an 80 by 900 range passes the first two checks. Its 72000 cells then
    /// exceed the cell limit, and the cell count is reported.
    /// </summary>
    private void ValidateExcelRange(SpecificExcelRange excelRange)
    {
        if (excelRange.Range.Columns.Count > _rangeValidator.MaxColumns)
        {
            throw new DataLimitExceededException(Data.Exceptions.ExceedType.Column, _rangeValidator.MaxColumns, excelRange.Range.Columns.Count);
        }

        if (excelRange.Range.Rows.Count > _rangeValidator.MaxRows)
        {
            throw new DataLimitExceededException(Data.Exceptions.ExceedType.Row, _rangeValidator.MaxRows, excelRange.Range.Rows.Count);
        }

        var cellsCount = excelRange.Range.Columns.Count * excelRange.Range.Rows.Count;
        if (cellsCount > _rangeValidator.MaxCells)
        {
            throw new DataLimitExceededException(Data.Exceptions.ExceedType.Cells, _rangeValidator.MaxCells, cellsCount);
        }
    }

    public async Task<IDataService> CreateAsync(
        DataServiceEmbedState dataServiceEmbedState,
        NumberFormatReading numberFormatReading,
        ReadingInstruction readingInstruction)
    {
        var (dataService, _) = await CreateDataService(
            dataServiceEmbedState,
            numberFormatReading,
            false,
            readingInstruction);
        // dataService is null when the clipboard held nothing, and that null is returned as is.
        return dataService!;
    }

    public async Task<IDataServiceWithStructure> CreateWithStructureAsync(
        DataServiceEmbedState dataServiceEmbedState,
        NumberFormatReading numberFormatReading,
        ReadingInstruction readingInstruction)
    {
        var (dataService, structureProperties) = await CreateDataService(
            dataServiceEmbedState,
            numberFormatReading,
            readStructureProperties: true,
            readingInstruction);
        // When the clipboard held nothing, the wrapper receives a null service and empty structure
        // properties.
        return new DataServiceWithStructure(dataService!, structureProperties);
    }

    /// <summary>
    /// Same shape as the clipboard reader's result, but Workbook is non-null because
    /// ReadClipboardAsync throws when it is missing.
    /// </summary>
    private sealed record ResolvedExcelClipboardResult(
        Dratanor.Data.Primitives.Workbook Workbook,
        SpecificExcelRange ExcelRange,
        NamedRange? NamedRange,
        System.Xml.Linq.XDocument? XmlSpreadsheet);
}
