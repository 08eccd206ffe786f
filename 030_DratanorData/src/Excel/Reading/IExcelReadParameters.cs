/*
 * Bundles what one spreadsheet read needs: limits on cells, columns and rows, pruning, reading
 * instruction and strategy, scenario values, and the span-based key mapping strategy from
 * Readers.Excel.
 */
using System.Collections.Immutable;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Reading.Excel;

namespace Dratanor.Data.Excel.Reading;

public interface IExcelReadParameters {
  IDataKeyMappingStrategy MappingStrategy { get; }
  int MaxCells { get; }
  int MaxColumns { get; }
  int MaxRows { get; }
  PruningStrategy PruningStrategy { get; }
  ReadingInstruction ReadingInstruction { get; }
  IExcelReadingStrategy ReadingStrategy { get; }
  ImmutableArray<ExcelScenarioValue> ScenarioValues { get; }
}
