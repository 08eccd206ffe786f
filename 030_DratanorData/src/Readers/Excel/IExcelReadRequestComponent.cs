/*
 * One unit of an Excel read: an optional range, how to read it, how to map keys and prune, plus
 * scenario values.
 */
using Dratanor.Data.Reading.Excel;
using System.Collections.Immutable;

namespace Dratanor.Data.Readers.Excel
{
    public interface IExcelReadRequestComponent
    {
        IDataKeyMappingStrategy MappingStrategy { get; }

        PruningStrategy PruningStrategy { get; }

        IExcelRange? Range { get; }

        ReadingInstruction ReadingInstruction { get; }

        ImmutableArray<ExcelScenarioValue> ScenarioValues { get; }
    }
}
