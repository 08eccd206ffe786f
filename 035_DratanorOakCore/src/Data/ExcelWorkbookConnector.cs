/*
 * Writes the data of an embedded data service into a new workbook and builds an Excel data service
 * that reads it back. Connect dispatches on the page object type. The table and chart paths each
 * bake a snapshot of the object's structure over the embedded data, derive a column and row order
 * from it, sort the raw data into that order and pass it to WriteData. WriteData writes the sheet,
 * gives its columns and rows new dimension definitions from the written range, and returns the new
 * service with the original service and an old-to-new key map.
 */
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Excel;
using Dratanor.Data.Excel.Services;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Excel.Augmentation;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Data
{
    public sealed class ExcelWorkbookConnector : IExcelWorkbookConnector
    {
        private readonly IDataServiceFactory _dataServiceFactory;
        private readonly IFileService _fileService;
        private readonly IExcelService _excelService;

        public ExcelWorkbookConnector(
                IExcelService excelService,
                IFileService fileService,
                IDataServiceFactory dataServiceFactory)
        {
            _excelService = excelService;
            _fileService = fileService;
            _dataServiceFactory = dataServiceFactory;
        }

        public ExcelConnectionResult Connect(IPageObject pageObject, EmbeddedDataService embeddedDataService, string fullName)
        {
            switch (pageObject)
            {
                case TableObject tablePageObject:
                {
                    return WriteTableObject(tablePageObject, embeddedDataService, fullName);
                }
                case ChartObject chartPageObject:
                {
                    return WriteChartObject(chartPageObject, embeddedDataService, fullName);
                }
                // Only tables and charts are handled; any other page object throws
                // NotSupportedException.
                default:
                    throw new NotSupportedException("Unknown PageObject");
            }
        }

        private ExcelConnectionResult WriteTableObject(TableObject tableObject, EmbeddedDataService embeddedDataService, string fullName)
        {
            var data = embeddedDataService.Data;

            // Without readable data there is nothing to snapshot or write, so the call fails
            // before any workbook is created.
            if (data == null)
                throw new InvalidOperationException("Must have readable data");

            // Only the Tables.Structure kind can be snapshotted here; a table with any other
            // structure type throws.
            if (!(tableObject.Structure is Tables.Structure tableStructure))
                throw new InvalidOperationException("Must be Structure");

            var previewData = new PipelineData(data);
            var tableSnapshot = tableStructure.ToSnapshot(previewData).Bake();

            // Each distinct column data key gets the position of its first appearance in the baked
            // column dimensions. For example, keys A, B, A, C map to A→0, B→1, C→2, and this
            // dictionary is the target order for Sort; the row map below is built the same way.
            var columnMap = tableSnapshot.ColumnStructure.Dimensions
                .Select(x => x.DataKey)
                .Distinct()
                .Select((x, i) => (x, i))
                .ToImmutableDictionary(x => x.x, x => x.i);

            var rowMap = tableSnapshot.RowStructure.Dimensions
                .Select(x => x.DataKey)
                .Distinct()
                .Select((x, i) => (x, i))
                .ToImmutableDictionary(x => x.x, x => x.i);

            // Sorting reorders the data but keeps its original embedded keys, which is what lets
            // CreateDataKeyMap pair them with the new keys later.
            var sortedRawDataWithOldKeys = embeddedDataService.Data
                .ToRawData()
                .Sort(columnMap, rowMap);

            return WriteData(sortedRawDataWithOldKeys, embeddedDataService, fullName);
        }

        private ExcelConnectionResult WriteChartObject(ChartObject chartObject, EmbeddedDataService embeddedDataService, string fullName)
        {
            var data = embeddedDataService.Data;

            if (data == null)
                throw new InvalidOperationException("Must have readable data");

            var chartStructure = chartObject.Structure;
            var previewData = new PipelineData(data);
            var tempChartSnapshot = chartStructure.GetSnapshot(previewData);

            // The first snapshot is baked and then snapshotted again over the same preview data,
            // and the plot type and ordering below are read from that second snapshot.
            var chartSnapshot = tempChartSnapshot.Bake().GetSnapshot(previewData);
            var sortedRawDataWithOldKeysOld = embeddedDataService.Data.ToRawData();

            // Scatter plots are written in the embedded data's own order, with no sorting.
            if (chartSnapshot.PlotDefinition is ScatterPlotDefinition)
            {
                return WriteData(sortedRawDataWithOldKeysOld, embeddedDataService, fullName);
            }

            // Get the original Columns and Rows before we sort
            var chartStructureDataOrder = new ChartStructureDataOrder(chartSnapshot);
            // Keys are indexed by position without Distinct, so each key returned by
            // GetColumnKeys, and by GetRowKeys below, must be unique, or ToImmutableDictionary
            // throws.
            var columnMap = chartStructureDataOrder
                .GetColumnKeys()
                .Select((x, i) => (x, i))
                .ToImmutableDictionary(x => x.x, x => x.i);

            var rowMap = chartStructureDataOrder
                .GetRowKeys()
                .Select((x, i) => (x, i))
                .ToImmutableDictionary(x => x.x, x => x.i);

            var sortedRawDataWithOldKeys = sortedRawDataWithOldKeysOld
                .Sort(columnMap, rowMap);

            return WriteData(sortedRawDataWithOldKeys, embeddedDataService, fullName);
        }

        private ExcelConnectionResult WriteData(IRawData<ContentCell> rawData, EmbeddedDataService embeddedDataService, string fullName)
        {
            // Each call creates a new Workbook at the file path that the file service resolves
            // from fullName.
            var dataWorkbook = CreateDataWorkbook(fullName);
            // The sheet range becomes the import address, and the written range supplies the rows
            // and columns that receive new definitions.
            var (sheetRange, excelRange) = _excelService.WriteData(dataWorkbook, rawData);

            var excelAddress = new ExcelAddress(dataWorkbook, sheetRange);
            var importDefinition = ExcelImportDefinition.Create(excelAddress);
            var dataKeyMappingStrategy = importDefinition.GetDataKeyMappingStrategy();

            var rowReferenceStyle = ReferenceStyle.R1C1;

            // Only the dimension definitions are replaced and the row and column order stays as
            // sorted, so index i in the old data and index i in the new data still refer to the
            // same column or row.
            var sortedRawDataWithNewKeys = rawData
                .WithColumnDimensionDefinitions(dataKeyMappingStrategy.CreateColumnDefinitions(excelRange.Range.Columns, rowReferenceStyle))
                .WithRowDimensionDefinitions(dataKeyMappingStrategy.CreateRowDefinitions(excelRange.Range.Rows, rowReferenceStyle));

            var keyMap = CreateDataKeyMap(rawData, sortedRawDataWithNewKeys);

            // The stored copy is stamped with the current UTC time.
            var data = new ExternalData(sortedRawDataWithNewKeys.ToDenseDataStorage(), DateTime.UtcNow);

            // The cast expects the factory to return an ExcelDataService for an Excel import
            // definition; any other service type throws InvalidCastException.
            var excelDataService = (ExcelDataService)_dataServiceFactory.Create(importDefinition, data, DataServiceEmbedState.Keep);

            return new ExcelConnectionResult(excelDataService, embeddedDataService, keyMap);
        }

        private KeyMap CreateDataKeyMap(IRawData<ContentCell> sortedRawDataWithOldKeys, IRawData<ContentCell> sortedRawDataWithNewKeys)
        {
            var originalImportColumns = sortedRawDataWithOldKeys.Columns;
            var originalImportRows = sortedRawDataWithOldKeys.Rows;

            var newColumnDataDefinitions = sortedRawDataWithNewKeys.Columns;
            var newRowDataDefinitions = sortedRawDataWithNewKeys.Rows;

            // Old and new keys are paired by position. If the old columns are X, Y and the new
            // ones K1, K2, the pairs are X→K1 and Y→K2; rows are paired the same way, and Union
            // drops any duplicate pairs before KeyMap.Create.
            var columnPairs = originalImportColumns
                .Select((x, i) => (x.Key, i))
                .Select(x => (x.Key, newColumnDataDefinitions[x.i].Key));

            var rowPairs = originalImportRows
                .Select((x, i) => (x.Key, i))
                .Select(x => (x.Key, newRowDataDefinitions[x.i].Key));

            var keyPairs = columnPairs.Union(rowPairs);

            return KeyMap.Create(keyPairs);
        }

        private Workbook CreateDataWorkbook(string fullName)
        {
            return new Workbook(_fileService.GetFilePath(fullName), true);
        }
    }
}
