/*
 * Holds an immutable set of Excel import parameters: worksheet address, reading strategy, pruning
 * strategy, reading instruction and scenario values. Create fills in defaults for everything
 * except the address. Each With method returns a new instance with one member replaced. Equals
 * compares all five members, and IsDataEqual reuses it. The nested Serializer stores the members
 * under fixed indices 0 to 4, and Migrate supplies the reading instruction and strategy for stored
 * data that lacks them.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Reading.Excel;
using Dratanor.Library;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives.Excel;

/// <summary>
/// Represents a collection of parameters that are needed for importing data from an Excel worksheet.
/// </summary>
public sealed class ExcelImportDefinition : IExcelImportDefinition, IDataEquatable<IExcelImportDefinition>,
                                            IEquatable<ExcelImportDefinition>
{
    /// <summary>
    /// Creates a new instance of the <see cref="ExcelImportDefinition"/> class with default settings.
    /// </summary>
    /// <param name="address">The Excel worksheet address.</param>
    /// <returns>Returns a new instance of the class.</returns>
    public static ExcelImportDefinition Create(IExcelAddress address)
    {
        // The defaults are DefaultExcelReadingStrategy.Default, PruningStrategy.None,
        // ReadingInstruction.Default and no scenario values; a null address throws from the
        // constructor.
        return new ExcelImportDefinition(address, DefaultExcelReadingStrategy.Default, PruningStrategy.None,
                                         ReadingInstruction.Default, ImmutableArray<ExcelScenarioValue>.Empty);
    }

    private ExcelImportDefinition(IExcelAddress address,
                                  IExcelReadingStrategy readingStrategy,
                                  PruningStrategy pruningStrategy,
                                  ReadingInstruction readingInstruction,
                                  ImmutableArray<ExcelScenarioValue> scenarioValues)
    {
        // A null address, reading strategy or reading instruction throws ArgumentNullException
        // naming the parameter, so every instance built through Create or a With method holds all
        // three.
        Address = address ?? throw new ArgumentNullException(nameof(address));
        ReadingStrategy = readingStrategy ?? throw new ArgumentNullException(nameof(readingStrategy));
        PruningStrategy = pruningStrategy;
        ReadingInstruction = readingInstruction ?? throw new ArgumentNullException(nameof(readingInstruction));
        ScenarioValues = scenarioValues;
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
    public ImmutableArray<ExcelScenarioValue> ScenarioValues { get; }

    /// <inheritdoc />
    public bool Equals(ExcelImportDefinition? other)
    {
        // No == operator is declared on this class, so this is a reference check, and the same
        // instance is equal without comparing members.
        if (this == other)
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // All five members must match: the address by data equality, the scenario values element
        // by element in order, and the rest by Equals or ==. For example, the same address with
        // different reading strategies gives false.
        return Address.IsDataEqual(other.Address)
            && ReadingStrategy.Equals(other.ReadingStrategy)
            && PruningStrategy == other.PruningStrategy
            && ScenarioValues.IsSequenceDataEqual(other.ScenarioValues)
            && ReadingInstruction.Equals(other.ReadingInstruction);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Only another ExcelImportDefinition can be equal, so a LegacyExcelImportDefinition with
        // identical values gives false.
        return obj is ExcelImportDefinition other && Equals(other);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The scenario values go through a comparer for sequences of ExcelScenarioValue, while the
        // other four members are passed in directly.
        return HashCode.Combine(
            Address,
            ReadingStrategy,
            PruningStrategy,
            ReadingInstruction,
            EqualityComparer.EnumerableOf<ExcelScenarioValue>().GetHashCode(ScenarioValues)
        );
    }

    /// <inheritdoc />
    public bool IsDataEqual(IExcelImportDefinition? other)
    {
        // Behaves exactly like Equals, but any other IExcelImportDefinition implementation is
        // never data-equal to this type.
        return other is ExcelImportDefinition otherDefinition && Equals(otherDefinition);
    }

    /// <inheritdoc />
    public IExcelImportDefinition WithAddress(IExcelAddress address)
    {
        if (ReferenceEquals(this, address))
        {
            return this;
        }

        return new ExcelImportDefinition(address, ReadingStrategy, PruningStrategy,
            ReadingInstruction, ScenarioValues);
    }

    /// <inheritdoc />
    public IExcelImportDefinition WithReadingInstruction(ReadingInstruction readingInstruction)
    {
        // Copies the other four members into a new instance and leaves this one unchanged; a null
        // reading instruction throws from the constructor.
        return new ExcelImportDefinition(Address, ReadingStrategy, PruningStrategy, readingInstruction,
            ScenarioValues);
    }

    /// <inheritdoc />
    public IExcelImportDefinition WithReadingStrategy(IExcelReadingStrategy readingStrategy)
    {
        return new ExcelImportDefinition(Address, readingStrategy, PruningStrategy, ReadingInstruction,
            ScenarioValues);
    }

    /// <inheritdoc />
    public IExcelImportDefinition WithScenarioValues(ImmutableArray<ExcelScenarioValue> scenarioValues)
    {
        return new ExcelImportDefinition(Address, ReadingStrategy, PruningStrategy, ReadingInstruction,
            scenarioValues);
    }

    /// <summary>
    /// Represents the default serializer of the <see cref="Dratanor.Data.Primitives.Excel.ExcelImportDefinition" /> class.
    /// This class cannot be inherited.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ExcelImportDefinition>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // The indices 0 to 4 are the stored member keys, and Migrate refers to indices 3 and 4
            // by number, so renumbering them would break loading of stored data.
            SkipConstructor = true;
            RegisterMember<IExcelAddress>(0, nameof(ExcelImportDefinition.Address));
            RegisterMember<PruningStrategy>(1, nameof(ExcelImportDefinition.PruningStrategy));
            RegisterMember<ImmutableArray<ExcelScenarioValue>>(2, nameof(ExcelImportDefinition.ScenarioValues));
            RegisterMember<ReadingInstruction>(3, nameof(ExcelImportDefinition.ReadingInstruction));
            RegisterMember<IExcelReadingStrategy>(4, nameof(ExcelImportDefinition.ReadingStrategy));
        }

        /// <inheritdoc />
        protected override void Migrate(IMigrationMessage message)
        {
            // Previous version
            if (!message.IsExplicitlySet(3))
            {
                // Runs only when stored data has no explicit reading instruction at index 3; eight
                // text style flags and the background interior flag make up the instruction
                // written for such data.
                TextStyleReadFlag textStyleReadFlag = TextStyleReadFlag.BackgroundColor |
                                                      TextStyleReadFlag.ForegroundColor |
                                                      TextStyleReadFlag.FontFamily | TextStyleReadFlag.FontSize |
                                                      TextStyleReadFlag.Bold | TextStyleReadFlag.Italic |
                                                      TextStyleReadFlag.Underline |
                                                      TextStyleReadFlag.HorizontalAlignment;

                InteriorStyleReadFlag interiorStyleReadFlag = InteriorStyleReadFlag.Background;
                // The arguments are positional: true, complete number-format reading, the two flag
                // sets above, then false and false. LegacyExcelImportDefinition's serializer
                // builds the same values for its migration default.
                ReadingInstruction readingInstruction = new ReadingInstruction(true, NumberFormatReading.Complete,
                                                                               textStyleReadFlag,
                                                                               interiorStyleReadFlag, false, false);
                // The value is overwritten into slot 3 directly, whereas the reading strategy at
                // index 4 gets DefaultExcelReadingStrategy.Default through a default-value
                // factory.
                message.OverwriteValue(3, readingInstruction);
            }

            // Previous version
            message.SetMigrationDefaultValueFactory(4, () => DefaultExcelReadingStrategy.Default);
        }
    }
}
