namespace Dratanor.Data.Readers.Excel
{
    using System.Collections.Immutable;

    using Dratanor.Data.Reading.Excel;

    /// <summary>
    /// This class defines the input for reading a single Excel range: the range itself, the key mapping
    /// strategy, the reading instruction, the pruning strategy and the scenario values.
    /// </summary>
    public sealed class ExcelReadRequestComponent : IExcelReadRequestComponent
    {
        /// <summary>
        /// Range, mapping strategy and reading instruction are required and throw
        /// ArgumentNullException when null; the pruning strategy and scenario values are stored as
        /// given.
        /// </summary>
        public ExcelReadRequestComponent(
            IExcelRange range,
            IDataKeyMappingStrategy mappingStrategy,
            ReadingInstruction readingInstruction,
            PruningStrategy pruningStrategy,
            ImmutableArray<ExcelScenarioValue> scenarioValues)
        {
            this.Range = range ?? throw new System.ArgumentNullException(nameof(range));
            this.MappingStrategy = mappingStrategy ?? throw new System.ArgumentNullException(nameof(mappingStrategy));
            this.ReadingInstruction = readingInstruction ?? throw new System.ArgumentNullException(nameof(readingInstruction));
            this.PruningStrategy = pruningStrategy;
            // ImmutableArray is a struct, so no null check applies; a default (uninitialised)
            // array is passed through unchanged.
            this.ScenarioValues = scenarioValues;
        }

        public IDataKeyMappingStrategy MappingStrategy { get; }

        public PruningStrategy PruningStrategy { get; }

        public IExcelRange Range { get; }

        public ReadingInstruction ReadingInstruction { get; }

        public ImmutableArray<ExcelScenarioValue> ScenarioValues { get; }
    }
}
