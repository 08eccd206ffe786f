using System.Collections.Immutable;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Readers.Excel;

namespace Dratanor.Data.Primitives.Excel;

public static class ExcelImportDefinitionExtensions
{
    /// <summary>
    /// Keys count from the start of the range read (the relative strategy, the one the readers
    /// have), so data moved within its sheet keeps its keys.
    /// </summary>
    public static IDataKeyMappingStrategy GetDataKeyMappingStrategy(this IExcelImportDefinition definition)
        => new RelativeDataKeyMappingStrategy();

    /// <summary>
    /// Scenario values are written into the workbook before it is read, so only then is the
    /// workbook opened for writing.
    /// </summary>
    public static WorkbookInteraction GetReadWriteMode(this IExcelImportDefinition definition)
        => definition.ScenarioValues.IsDefaultOrEmpty ? WorkbookInteraction.Read : WorkbookInteraction.ReadWrite;

    /// <summary>
    /// The definition's reading settings with the size limits of the range validator.
    /// </summary>
    public static IExcelReadParameters ToReadParameters(this IExcelImportDefinition definition, int maxColumns, int maxRows, int maxCells)
        => new ExcelReadParameters(
            definition.GetDataKeyMappingStrategy(),
            definition.ReadingInstruction,
            definition.ReadingStrategy,
            definition.PruningStrategy,
            definition.ScenarioValues,
            maxColumns,
            maxRows,
            maxCells);
}
