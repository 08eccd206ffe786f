/*
 * Describes what to import from a workbook: an address, a pruning strategy, a reading instruction
 * and strategy, and scenario values. Address, instruction and strategy each have a With method
 * that returns a definition; pruning and scenario values have none. Definitions are compared by
 * data equality.
 */
using System.Collections.Immutable;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Reading.Excel;

namespace Dratanor.Data.Primitives.Excel;

public interface IExcelImportDefinition : IDataEquatable<IExcelImportDefinition> {
  IExcelAddress Address { get; }
  PruningStrategy PruningStrategy { get; }
  ReadingInstruction ReadingInstruction { get; }
  IExcelReadingStrategy ReadingStrategy { get; }
  ImmutableArray<ExcelScenarioValue> ScenarioValues { get; }

  IExcelImportDefinition WithAddress(IExcelAddress address);
  IExcelImportDefinition WithReadingInstruction(ReadingInstruction readingInstruction);
  IExcelImportDefinition WithReadingStrategy(IExcelReadingStrategy readingStrategy);
}
