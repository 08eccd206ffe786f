/*
 * Holds Excel import parameters like ExcelImportDefinition, but code can supply only the address,
 * reading instruction and reading strategy. The pruning strategy keeps its default value and the
 * scenario values start as an empty array unless deserialization sets them. Create starts from
 * ReadingInstruction.AllStyles and DefaultExcelReadingStrategy.Default. Equality is offered only
 * through IsDataEqual, which compares all five members. The nested Serializer uses the same member
 * indices as ExcelImportDefinition's serializer and supplies the reading instruction and strategy
 * when stored data lacks them.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Reading.Excel;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives.Excel;

/// <summary>
/// Represents a collection of parameters that are needed for importing data from an Excel worksheet.
/// </summary>
public sealed class LegacyExcelImportDefinition : IExcelImportDefinition, IDataEquatable<IExcelImportDefinition>
{
    /// <summary>
    /// Creates a new instance of the <see cref="LegacyExcelImportDefinition"/> class.
    /// </summary>
    /// <param name="address">The Excel worksheet address.</param>
    /// <returns>Returns a new instance of the class.</returns>
    public static LegacyExcelImportDefinition Create(IExcelAddress address)
    {
        // Uses ReadingInstruction.AllStyles, where ExcelImportDefinition.Create uses
        // ReadingInstruction.Default.
        return new LegacyExcelImportDefinition(address, ReadingInstruction.AllStyles,
                                               DefaultExcelReadingStrategy.Default);
    }

    private LegacyExcelImportDefinition(IExcelAddress address,
                                        ReadingInstruction readingInstruction,
                                        IExcelReadingStrategy readingStrategy)
    {
        // A null address, reading instruction or reading strategy throws ArgumentNullException,
        // including when passed through a With method.
        Address = address ?? throw new ArgumentNullException(nameof(address));
        ReadingInstruction = readingInstruction ?? throw new ArgumentNullException(nameof(readingInstruction));
        ReadingStrategy = readingStrategy ?? throw new ArgumentNullException(nameof(readingStrategy));
    }

    /// <summary>
    /// Gets the Excel worksheet address to read.
    /// </summary>
    public IExcelAddress Address { get; }

    /// <inheritdoc />
    public PruningStrategy PruningStrategy { get; }

    /// <inheritdoc />
    public ReadingInstruction ReadingInstruction { get; }

    /// <inheritdoc />
    public IExcelReadingStrategy ReadingStrategy { get; }

    /// <inheritdoc />
    public ImmutableArray<ExcelScenarioValue> ScenarioValues { get; } = ImmutableArray<ExcelScenarioValue>.Empty;

    /// <inheritdoc />
    public bool IsDataEqual(IExcelImportDefinition? other)
    {
        // The same instance is data-equal without comparing members; a null argument fails the
        // type check below and gives false.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Only another LegacyExcelImportDefinition can match, so an ExcelImportDefinition with
        // identical values gives false.
        if (other is not LegacyExcelImportDefinition otherDefinition)
        {
            return false;
        }

        // The address uses data equality and the scenario values are compared element by element
        // in order; the other three members use Equals or ==.
        return Address.IsDataEqual(otherDefinition.Address)
            && ReadingInstruction.Equals(otherDefinition.ReadingInstruction)
            && PruningStrategy == otherDefinition.PruningStrategy
            && ScenarioValues.IsSequenceDataEqual(otherDefinition.ScenarioValues)
            && ReadingStrategy.Equals(otherDefinition.ReadingStrategy);
    }

    /// <inheritdoc />
    public IExcelImportDefinition WithAddress(IExcelAddress address)
    {
        if (ReferenceEquals(this, address))
        {
            return this;
        }

        return new LegacyExcelImportDefinition(address, ReadingInstruction, ReadingStrategy);
    }

    /// <inheritdoc />
    public IExcelImportDefinition WithReadingInstruction(ReadingInstruction readingInstruction)
    {
        // The With methods rebuild through the three-argument constructor, so the new instance
        // always has the initial pruning strategy and empty scenario values, whatever this
        // instance holds.
        return new LegacyExcelImportDefinition(Address, readingInstruction, ReadingStrategy);
    }

    /// <inheritdoc />
    public IExcelImportDefinition WithReadingStrategy(IExcelReadingStrategy excelReadingStrategy)
    {
        return new LegacyExcelImportDefinition(Address, ReadingInstruction, excelReadingStrategy);
    }

    /// <summary>
    /// Represents the default serializer of the <see cref="Dratanor.Data.Primitives.Excel.LegacyExcelImportDefinition" />
    /// class. This class cannot be inherited.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<LegacyExcelImportDefinition>
    {
        /// <summary>
        /// Builds the reading instruction used when stored data lacks index 3: complete
        /// number-format reading, eight text style flags and the background interior flag, with the
        /// boolean arguments true, false and false. These are the same values
        /// ExcelImportDefinition's serializer writes during migration.
        /// </summary>
        private ReadingInstruction GetMigrationDefaultReadingInstruction()
        {
            TextStyleReadFlag textStyleReadFlag = TextStyleReadFlag.BackgroundColor |
                                                  TextStyleReadFlag.ForegroundColor |
                                                  TextStyleReadFlag.FontFamily | TextStyleReadFlag.FontSize |
                                                  TextStyleReadFlag.Bold | TextStyleReadFlag.Italic |
                                                  TextStyleReadFlag.Underline |
                                                  TextStyleReadFlag.HorizontalAlignment;

            InteriorStyleReadFlag interiorStyleReadFlag = InteriorStyleReadFlag.Background;
            return new ReadingInstruction(true, NumberFormatReading.Complete, textStyleReadFlag,
                                          interiorStyleReadFlag, false, false);
        }

        /// <inheritdoc />
        protected override void Configure()
        {
            // The indices 0 to 4 are the stored member keys, laid out as in
            // ExcelImportDefinition's serializer; Migrate refers to 3 and 4 by number, so they
            // must not be renumbered.
            SkipConstructor = true;
            RegisterMember<IExcelAddress>(0, nameof(LegacyExcelImportDefinition.Address));
            RegisterMember<PruningStrategy>(1, nameof(LegacyExcelImportDefinition.PruningStrategy));
            RegisterMember<ImmutableArray<ExcelScenarioValue>>(2, nameof(LegacyExcelImportDefinition.ScenarioValues));
            RegisterMember<ReadingInstruction>(3, nameof(LegacyExcelImportDefinition.ReadingInstruction));
            RegisterMember<IExcelReadingStrategy>(4, nameof(LegacyExcelImportDefinition.ReadingStrategy));
        }

        /// <inheritdoc />
        protected override void Migrate(IMigrationMessage message)
        {
            // Index 3 takes its default from GetMigrationDefaultReadingInstruction, which builds a
            // new instance on each call, and index 4 takes DefaultExcelReadingStrategy.Default.
            message.SetMigrationDefaultValueFactory(3, GetMigrationDefaultReadingInstruction);
            message.SetMigrationDefaultValueFactory(4, () => DefaultExcelReadingStrategy.Default);
        }
    }
}
