using Dratanor.Data.Infrastructure;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.Migrators;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Gantt;

/// <summary>
/// Represents the column of the gantt chart.
/// </summary>
/// <param name="StructureKey">The identifier related to structure data.</param>
/// <param name="Size">The size of column.</param>
/// <param name="Header">The header of the column.</param>
public sealed record GanttColumn(StructureDimensionKey StructureKey, GridLength Size, Text Header)
{
    /// <summary>
    /// The <see cref="StructureDimensionKey"/> identifier corresponded to plot column.
    /// </summary>
    public static StructureDimensionKey PlotColumnKey = new(Guid.Parse("d55fe29b-717d-4468-b30d-f9f0d322fa12"));

    /// <summary>
    /// The identifier of the description column.
    /// </summary>
    public static StructureDimensionKey DescriptionColumnKey
        => new(Guid.Parse("0b2884f7-f237-4839-accc-4cd01373a684"));

    /// <summary>
    /// Creates an instance of the description activity column.
    /// </summary>
    /// <returns>An instance of the description activity column.</returns>
    public static GanttColumn CreateActivityDescriptionColumn()
        => new(
            StructureKey: DescriptionColumnKey,
            Size: GridLength.Auto,
            Header: Text.FromString(GanttConstants.DefaultCellActivityText));

    /// <summary>
    /// The identifier of the responsible column.
    /// </summary>
    public static StructureDimensionKey ResponsibleColumnKey
        => new(Guid.Parse("0c797d1b-80b3-4f06-b4bd-63a2c268dc64"));

    /// <summary>
    /// The identifier of the comment column.
    /// </summary>
    public static StructureDimensionKey CommentColumnKey
        => new(Guid.Parse("c5d3a207-deaa-41ec-8ca8-67f92de6a04b"));

    /// <summary>
    /// Creates an instance of the responsible activity column.
    /// </summary>
    /// <returns>An instance of the responsible activity column.</returns>
    public static GanttColumn CreateActivityResponsibleColumn()
        => new(
            StructureKey: ResponsibleColumnKey,
            Size: GridLength.Auto,
            Header: Text.FromString(GanttConstants.DefaultCellResponsibleText));

    /// <summary>
    /// Creates an instance of the comment activity column.
    /// </summary>
    /// <returns>An instance of the comment activity column.</returns>
    public static GanttColumn CreateActivityCommentColumn()
        => new(
            StructureKey: CommentColumnKey,
            Size: GridLength.Auto,
            Header: Text.FromString(GanttConstants.DefaultCellCommentText));

    /// <summary>
    /// Creates an instance of the plot column.
    /// </summary>
    /// <returns>An instance of the plot column.</returns>
    public static GanttColumn CreatePlotColumn()
        => new(StructureKey: PlotColumnKey, Size: new GridLength(3, GridUnitType.Star), Header: Text.Empty);

    /// <summary>
    /// A <see cref="Serializer"/> for the <see cref="GanttColumn"/> class.
    /// </summary>
    /// <seealso cref="CompositeSerializer{T}"/>
    public sealed class Serializer : CompositeSerializer<GanttColumn>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // The record is rebuilt from the registered members without calling its primary
            // constructor. Any member that is not registered here is left at its default value
            // after loading.
            SkipConstructor = true;

            // These indices belong to the stored data format. Reordering or reusing them would mix
            // up columns saved earlier.
            RegisterMember<StructureDimensionKey>(0, nameof(StructureKey));
            // Width is stored as a GridLength. The plot column uses 3 star units, so it takes the
            // space left after the auto-sized text columns have been laid out.
            RegisterMember<GridLength>(1, nameof(Size));
            // Slot 2 is the old header slot, stored in the ITextContentV1 format under
            // serialization version 2. Migrate converts it into the Text member at index 3, and
            // Text.Empty is used when the conversion cannot run. Keep these index and version
            // numbers fixed, because the mapping depends on them.
            RegisterMigration<ITextContentV1>(2);
            // The header takes index 3, not 2, so stored data with the old header in slot 2 is
            // never read straight into a Text. Renumbering would put the two formats in the same
            // slot.
            RegisterMember<Text>(3, nameof(Header));
        }

        /// <inheritdoc />
        protected override void Migrate(IMigrationMessage? message)
            => message.MigrateWithFallback<ITextContentV1, Text>(
                2,
                3,
                TextContentV1Migrator.Migrate,
                Text.Empty);
    }
}
