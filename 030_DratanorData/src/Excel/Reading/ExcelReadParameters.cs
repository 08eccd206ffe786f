/*
 * Bundles the settings for one Excel read: key mapping, reading instruction, reading strategy,
 * pruning, scenario values and size limits. Values never change after construction. The
 * constructor checks mappingStrategy, readingInstruction and readingStrategy for null and stores
 * everything else as passed.
 */
using System;
using System.Collections.Immutable;

using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Reading.Excel;

namespace Dratanor.Data.Excel.Reading;

public sealed class ExcelReadParameters : IExcelReadParameters
{
    public ExcelReadParameters(
        IDataKeyMappingStrategy mappingStrategy,
        ReadingInstruction readingInstruction,
        IExcelReadingStrategy readingStrategy,
        PruningStrategy pruningStrategy,
        ImmutableArray<ExcelScenarioValue> scenarioValues,
        int maxColumns,
        int maxRows,
        int maxCells)
    {
        MappingStrategy = mappingStrategy ?? throw new ArgumentNullException(nameof(mappingStrategy));
        ReadingInstruction = readingInstruction ?? throw new ArgumentNullException(nameof(readingInstruction));
        ReadingStrategy = readingStrategy ?? throw new ArgumentNullException(nameof(readingStrategy));
        PruningStrategy = pruningStrategy;
        ScenarioValues = scenarioValues;
        // The three limits are not checked against each other or for sign; zero or negative values
        // are kept as given.
        MaxColumns = maxColumns;
        MaxRows = maxRows;
        MaxCells = maxCells;
    }

    public IDataKeyMappingStrategy MappingStrategy { get; }

    public int MaxCells { get; }

    public int MaxColumns { get; }

    public int MaxRows { get; }

    public PruningStrategy PruningStrategy { get; }

    public ReadingInstruction ReadingInstruction { get; }

    public IExcelReadingStrategy ReadingStrategy { get; }

    public ImmutableArray<ExcelScenarioValue> ScenarioValues { get; }
}
