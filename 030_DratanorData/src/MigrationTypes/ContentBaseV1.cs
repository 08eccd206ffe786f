/*
 * Two obsolete types kept so that older serialized data can still be read. DenseDataStorageV1
 * holds column and row definitions and a cell dictionary keyed by CellDataKey, and its constructor
 * rejects null for all three. GeneralCompositeNumberFormat has a single shared instance that the
 * serializer returns on every read, and every member it exposes throws NotSupportedException.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System;
using System.Collections.Immutable;

namespace Dratanor.Data.MigrationTypes;

[Obsolete("Migration type: Do not use")]
public sealed class DenseDataStorageV1
{
    public sealed class Serializer : CompositeSerializer<DenseDataStorageV1>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableList<DataDimensionDefinition>>(0, "Columns");
            RegisterMember<ImmutableList<DataDimensionDefinition>>(1, "Rows");
            // Cells are keyed by column and row key together, so each cell position can appear at
            // most once.
            RegisterMember<ImmutableDictionary<CellDataKey, ContentCell>>(2, "Cells");
        }
    }

    public DenseDataStorageV1(ImmutableList<DataDimensionDefinition> columns, ImmutableList<DataDimensionDefinition> rows, ImmutableDictionary<CellDataKey, ContentCell> cells)
    {
        Columns = columns ?? throw new ArgumentNullException(nameof(columns));
        Rows = rows ?? throw new ArgumentNullException(nameof(rows));
        Cells = cells ?? throw new ArgumentNullException(nameof(cells));
    }

    public ImmutableList<DataDimensionDefinition> Columns { get; }
    public ImmutableList<DataDimensionDefinition> Rows { get; }
    public ImmutableDictionary<CellDataKey, ContentCell> Cells { get; }
}

[Obsolete("Migration type: Do not use")]
public sealed class GeneralCompositeNumberFormat : ICompositeNumberFormat
{
    public sealed class Serializer : CompositeSerializer<GeneralCompositeNumberFormat>
    {
        /// <summary>
        /// No members are registered because the type holds no state.
        /// </summary>
        protected override void Configure()
        {
        }

        /// <summary>
        /// Every read returns the same shared instance, so all deserialized values are the same
        /// object.
        /// </summary>
        protected override GeneralCompositeNumberFormat ConstructType(IMessage message)
            => Instance;
    }

    private static readonly GeneralCompositeNumberFormat Instance = new();

    private GeneralCompositeNumberFormat()
    {
    }

    public NumberFormatLocalizationInfo LocalizationInfo => throw new NotSupportedException("GeneralCompositeNumberFormat");

    /// <summary>
    /// Even this interface equality throws, so comparing through ICompositeNumberFormat fails for
    /// this type.
    /// </summary>
    public bool Equals(ICompositeNumberFormat other)
        => throw new NotSupportedException("GeneralCompositeNumberFormat");

    public NumberFormatSection GetFormat(double value)
        => throw new NotSupportedException("GeneralCompositeNumberFormat");

    public ICompositeNumberFormat WithLocalizationInfo(NumberFormatLocalizationInfo localizationInfo)
        => throw new NotSupportedException("GeneralCompositeNumberFormat");
}
