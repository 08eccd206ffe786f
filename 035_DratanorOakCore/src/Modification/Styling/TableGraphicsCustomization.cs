/*
 * Stores graphics for individual table cells, with an optional size per cell, as two immutable
 * dictionaries keyed by cell. These are turned into styling properties in one of two ways: Apply
 * returns an updated property collection, and ApplyProperties writes into a SyntaxPackageBuilder.
 * Both first work out which graphics types are present and register only the matching property
 * values, each aimed by an annotation or filter-domain selector. Every property value object is
 * constructed with this instance. Every mutator builds new dictionaries and returns a new
 * instance, and equality and hashing compare contents rather than references.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tables;
using Dratanor.Elements.Primitives;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Holds per-cell graphics customization data for Graphics-mode tables.
/// Stores data needed for properties without annotations (object table) and
/// pre-baked static data for the annotation modifier path.
/// Immutable: Set/Remove operations return a new instance.
/// </summary>
public sealed class TableGraphicsCustomization : IEquatable<TableGraphicsCustomization>
{
    /// <summary>
    /// Graphics per cell. The set of runtime types stored here decides which property groups Apply
    /// and ApplyProperties register.
    /// </summary>
    private readonly ImmutableDictionary<CellStructureKey, IStaticCellGraphics> _cellData;
    /// <summary>
    /// Optional size per cell. Width and Height are registered only when this map is non-empty and
    /// the graphics map is non-empty too.
    /// </summary>
    private readonly ImmutableDictionary<CellStructureKey, StaticGraphicsSize> _cellSizes;

    /// <summary>
    /// Stores both dictionaries exactly as passed, without validation. A size entry for a cell with
    /// no graphics is therefore possible through this path.
    /// </summary>
    public TableGraphicsCustomization(ImmutableDictionary<CellStructureKey, IStaticCellGraphics> cellData,
        ImmutableDictionary<CellStructureKey, StaticGraphicsSize> cellSizes)
    {
        _cellData = cellData;
        _cellSizes = cellSizes;
    }

    /// <summary>
    /// Shared empty instance. Mutators return new instances, so this one is never changed.
    /// </summary>
    public static readonly TableGraphicsCustomization Empty =
        new(ImmutableDictionary.CreateRangeWithOverwrite<CellStructureKey, IStaticCellGraphics>([]),
            ImmutableDictionary.CreateRangeWithOverwrite<CellStructureKey, StaticGraphicsSize>([]));

    /// <summary>
    /// True only when both maps are empty. Apply and ApplyProperties test the graphics map alone.
    /// </summary>
    public bool IsEmpty => _cellData.IsEmpty && _cellSizes.IsEmpty;

    // ─── Annotation path: Bake + strip ──────────────────────────────────────

    /// <summary>
    /// Bakes cell graphics into the given property collection as static property values.
    /// </summary>
    public ISyntaxPropertyCollection Apply(ISyntaxPropertyCollection properties)
    {
        // Leaves the collection unchanged when no cell has graphics, even if sizes are stored, so
        // sizes never reach the output on their own.
        if (_cellData.IsEmpty)
            return properties;

        // Computed once so the full scan of cell values runs a single time per call.
        var kinds = GetGraphicsKinds();

        // A rating gauge also sets IconValues, so this block runs when the table holds only
        // gauges.
        if (kinds.HasFlag(GraphicsKinds.IconValues))
        {
            // Single selector matching both IconSyntaxAnnotation and RatingGaugeSyntaxAnnotation.
            properties = properties.SetProperty<IconProperty, IconDefinition>(
                new StaticGraphicsIconValue(this),
                s_iconValueSelector);
        }

        // Icon count is registered only for gauges, and its selector leaves plain icon cells
        // alone.
        if (kinds.HasFlag(GraphicsKinds.RatingGauges))
        {
            properties = properties.SetProperty<IconCountProperty, int>(new StaticGraphicsRatingGaugeIconCountValue(this),
                s_ratingGaugeSelector);
        }

        // Harvey balls take four properties: fill, secondary fill and border thickness as static
        // values, plus a border color bound to fill.
        if (kinds.HasFlag(GraphicsKinds.HarveyBalls))
        {
            properties = properties.SetProperty<FillProperty, Color>(new StaticGraphicsHarveyBallFillValue(this), s_harveyBallSelector);
            properties = properties.SetProperty<SecondaryFillProperty, Color>(new StaticGraphicsHarveyBallSecondaryFillValue(this),
                s_harveyBallSelector);
            properties = properties.SetProperty<BorderThicknessProperty, double>(new StaticGraphicsHarveyBallBorderThicknessValue(this),
                s_harveyBallSelector);

            // Border color follows fill per-row — must be per-cell binding, not static.
            properties = properties.SetProperty<BorderColorProperty, Color>(new PropertyValueBinding<Color, FillProperty>(),
                s_harveyBallSelector);
        }

        // Shape type is registered only when at least one cell holds shape graphics.
        if (kinds.HasFlag(GraphicsKinds.Shapes))
        {
            properties = properties.SetProperty<ShapeTypeProperty, ShapeType>(new StaticGraphicsShapeTypeValue(this), s_shapeSelector);
        }

        // Direction applies to chevron annotations only, not to general shapes.
        if (kinds.HasFlag(GraphicsKinds.Chevrons))
        {
            properties = properties.SetProperty<ShapeDirectionProperty, ShapeDirection>(new StaticGraphicsChevronDirectionValue(this), s_chevronSelector);
        }

        // Size properties target the graphics filter domain rather than one annotation type, so
        // they reach every graphics kind.
        if (!_cellSizes.IsEmpty)
        {
            properties = properties.SetProperty<WidthProperty, ModableLength>(StaticGraphicsSizeValue.Width(this), s_graphicsSelector);
            properties = properties.SetProperty<HeightProperty, ModableLength>(StaticGraphicsSizeValue.Height(this), s_graphicsSelector);
        }

        // Each SetProperty call returns a new collection, which is why the result is reassigned at
        // every step above.
        return properties;
    }

    // ─── Object table path: inject properties via SyntaxPackageBuilder ──────

    public void ApplyProperties(SyntaxPackageBuilder builder)
    {
        // Mirrors Apply step for step but mutates the builder in place instead of returning a
        // collection. A change to one path should be made in the other as well.
        if (_cellData.IsEmpty)
            return;

        var kinds = GetGraphicsKinds();

        // Same flag logic as Apply: gauges also turn on the shared icon value.
        if (kinds.HasFlag(GraphicsKinds.IconValues))
        {
            builder.SetProperty<IconProperty, IconDefinition>(
                new StaticGraphicsIconValue(this),
                s_iconValueSelector);
        }

        if (kinds.HasFlag(GraphicsKinds.RatingGauges))
        {
            builder.SetProperty<IconCountProperty, int>(new StaticGraphicsRatingGaugeIconCountValue(this),
                s_ratingGaugeSelector);
        }

        if (kinds.HasFlag(GraphicsKinds.HarveyBalls))
        {
            builder.SetProperty<FillProperty, Color>(new StaticGraphicsHarveyBallFillValue(this), s_harveyBallSelector);
            builder.SetProperty<SecondaryFillProperty, Color>(new StaticGraphicsHarveyBallSecondaryFillValue(this),
                s_harveyBallSelector);
            builder.SetProperty<BorderThicknessProperty, double>(new StaticGraphicsHarveyBallBorderThicknessValue(this),
                s_harveyBallSelector);
            builder.SetProperty<BorderColorProperty, Color>(new PropertyValueBinding<Color, FillProperty>(),
                s_harveyBallSelector);
        }

        if (kinds.HasFlag(GraphicsKinds.Shapes))
        {
            builder.SetProperty<ShapeTypeProperty, ShapeType>(new StaticGraphicsShapeTypeValue(this), s_shapeSelector);
        }

        if (kinds.HasFlag(GraphicsKinds.Chevrons))
        {
            builder.SetProperty<ShapeDirectionProperty, ShapeDirection>(new StaticGraphicsChevronDirectionValue(this), s_chevronSelector);
        }

        // As in Apply, sizes are only reached when graphics exist.
        if (!_cellSizes.IsEmpty)
        {
            builder.SetProperty<WidthProperty, ModableLength>(StaticGraphicsSizeValue.Width(this), s_graphicsSelector);
            builder.SetProperty<HeightProperty, ModableLength>(StaticGraphicsSizeValue.Height(this), s_graphicsSelector);
        }
    }

    // ─── Data queries ───────────────────────────────────────────────────────

    public bool TryGetGraphics(CellStructureKey cellKey, [NotNullWhen(true)] out IStaticCellGraphics? graphics) =>
        _cellData.TryGetValue(cellKey, out graphics);

    /// <summary>
    /// Looks up the stored size for a single cell; false when no size was stored for that cell.
    /// </summary>
    public bool TryGetSize(CellStructureKey cellKey, [NotNullWhen(true)] out StaticGraphicsSize? size) =>
        _cellSizes.TryGetValue(cellKey, out size);

    // ─── Mutation (returns new instance) ────────────────────────────────────

    public TableGraphicsCustomization SetGraphics(CellStructureKey cellKey, IStaticCellGraphics graphics) =>
        SetGraphics([cellKey], graphics);

    /// <summary>
    /// Assigns the same graphics to every key. A stored size is dropped when the cell's existing
    /// graphics have a different runtime type, and kept when the type is the same. For example, a
    /// cell going from shape to chevron loses its size, while shape to shape keeps it. Duplicate
    /// keys simply overwrite.
    /// </summary>
    public TableGraphicsCustomization SetGraphics(IEnumerable<CellStructureKey> cellKeys,
        IStaticCellGraphics graphics)
    {
        // Builders let the batch apply without creating an intermediate immutable dictionary per
        // key.
        var newCellData = _cellData.ToBuilder();
        var newSizes = _cellSizes.ToBuilder();
        foreach (var cellKey in cellKeys)
        {
            if (newCellData.TryGetValue(cellKey, out var existing) && existing.GetType() != graphics.GetType())
            {
                newSizes.Remove(cellKey);
            }

            newCellData[cellKey] = graphics;
        }

        return new TableGraphicsCustomization(newCellData.ToImmutable(), newSizes.ToImmutable());
    }

    /// <summary>
    /// A null size removes the entry. A non-null size is stored only when the cell already has
    /// graphics in this instance, so for a key with no graphics the size is ignored. Graphics are
    /// left untouched.
    /// </summary>
    public TableGraphicsCustomization SetSizes(IEnumerable<KeyValuePair<CellStructureKey, StaticGraphicsSize?>> sizes)
    {
        var newSizes = _cellSizes.ToBuilder();
        foreach (var (cellKey, size) in sizes)
        {
            if (size is null)
                newSizes.Remove(cellKey);
            else if (_cellData.ContainsKey(cellKey))
                newSizes[cellKey] = size;
        }

        return new TableGraphicsCustomization(_cellData, newSizes.ToImmutable());
    }

    /// <summary>
    /// Updates the icon on rating gauge cells. No-op for cells that aren't rating gauges.
    /// </summary>
    public TableGraphicsCustomization SetRatingGaugeIcon(IEnumerable<CellStructureKey> cellKeys,
        IconKey icon)
    {
        // Skips keys that are absent or hold non-gauge graphics. A new instance is returned even
        // when nothing changed.
        var builder = _cellData.ToBuilder();
        foreach (var cellKey in cellKeys)
        {
            if (builder.TryGetValue(cellKey, out var existing) &&
                existing is RatingGaugeStaticCellGraphics gauge)
            {
                builder[cellKey] = gauge.WithIcon(icon);
            }
        }

        return new TableGraphicsCustomization(builder.ToImmutable(), _cellSizes);
    }

    /// <summary>
    /// Updates the total icon count on rating gauge cells. No-op for cells that aren't rating gauges.
    /// </summary>
    public TableGraphicsCustomization SetRatingGaugeIconCount(IEnumerable<CellStructureKey> cellKeys,
        int iconCount)
    {
        // Same rule as SetRatingGaugeIcon, but it replaces the gauge through WithIconCount. The
        // count is passed through without a range check here.
        var builder = _cellData.ToBuilder();
        foreach (var cellKey in cellKeys)
        {
            if (builder.TryGetValue(cellKey, out var existing) &&
                existing is RatingGaugeStaticCellGraphics gauge)
            {
                builder[cellKey] = gauge.WithIconCount(iconCount);
            }
        }

        return new TableGraphicsCustomization(builder.ToImmutable(), _cellSizes);
    }

    /// <summary>
    /// Graphics and size are removed together so no orphaned size remains.
    /// </summary>
    public TableGraphicsCustomization RemoveGraphics(CellStructureKey cellKey)
    {
        var newCellsData = _cellData.Remove(cellKey);
        var newCellsSizes = _cellSizes.Remove(cellKey);
        // ImmutableDictionary.Remove returns the same instance when the key is absent. If neither
        // map held the key, this instance is returned unchanged.
        if (ReferenceEquals(newCellsData, _cellData) && ReferenceEquals(newCellsSizes, _cellSizes))
            return this;
        return new TableGraphicsCustomization(newCellsData, newCellsSizes);
    }

    /// <summary>
    /// Batch removal always allocates a new instance, even when none of the keys were present.
    /// </summary>
    public TableGraphicsCustomization RemoveGraphics(IEnumerable<CellStructureKey> cellKeys)
    {
        var builder = _cellData.ToBuilder();
        var newSizes = _cellSizes.ToBuilder();
        foreach (var cellKey in cellKeys)
        {
            builder.Remove(cellKey);
            newSizes.Remove(cellKey);
        }

        return new TableGraphicsCustomization(builder.ToImmutable(), newSizes.ToImmutable());
    }

    /// <summary>
    /// Creates a copy with cell keys remapped through the given key map.
    /// </summary>
    public TableGraphicsCustomization CloneWithKeyMap(KeyMap keyMap)
    {
        // An instance with both maps empty is returned as is, since there is nothing to remap.
        if (_cellData.IsEmpty && _cellSizes.IsEmpty)
            return this;

        // Builds fresh dictionaries because remapped keys differ from the original ones.
        var newData = ImmutableDictionary.CreateBuilder<CellStructureKey, IStaticCellGraphics>();
        foreach (var kvp in _cellData)
        {
            // Column and row keys are mapped separately, and a key missing from the map keeps its
            // old value. If two old cells map to the same new cell, whichever is enumerated last
            // wins.
            var colKey = keyMap.GetValueOrDefault(kvp.Key.ColumnKey, kvp.Key.ColumnKey);
            var rowKey = keyMap.GetValueOrDefault(kvp.Key.RowKey, kvp.Key.RowKey);
            newData[new CellStructureKey(colKey, rowKey)] = kvp.Value;
        }

        var newSizes = ImmutableDictionary.CreateBuilder<CellStructureKey, StaticGraphicsSize>();
        // Sizes are remapped with the same rule, so each size stays paired with its cell's
        // graphics.
        foreach (var kvp in _cellSizes)
        {
            var colKey = keyMap.GetValueOrDefault(kvp.Key.ColumnKey, kvp.Key.ColumnKey);
            var rowKey = keyMap.GetValueOrDefault(kvp.Key.RowKey, kvp.Key.RowKey);
            newSizes[new CellStructureKey(colKey, rowKey)] = kvp.Value;
        }

        return new TableGraphicsCustomization(newData.ToImmutable(), newSizes.ToImmutable());
    }

    // ─── Equality ───────────────────────────────────────────────────────────

    public bool Equals(TableGraphicsCustomization? other)
    {
        // Reference equality short-circuits before any entry comparison.
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;
        // Equal counts plus every key of this instance found in the other means both key sets
        // match, so the loop needs to run in one direction only.
        if (_cellData.Count != other._cellData.Count || _cellSizes.Count != other._cellSizes.Count)
            return false;
        return _cellData.All(entry =>
                   other._cellData.TryGetValue(entry.Key, out var otherValue) &&
                   Equals(entry.Value, otherValue)) &&
               _cellSizes.All(entry =>
                   other._cellSizes.TryGetValue(entry.Key, out var otherValue) &&
                   Equals(entry.Value, otherValue));
    }

    public override bool Equals(object? obj) => Equals(obj as TableGraphicsCustomization);

    /// <summary>
    /// XOR of per-entry hashes does not depend on enumeration order, matching Equals, which ignores
    /// order. Two empty instances hash to 0.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = 0;
        foreach (var kvp in _cellData)
            hash ^= HashCode.Combine(kvp.Key, kvp.Value);
        foreach (var kvp in _cellSizes)
            hash ^= HashCode.Combine(kvp.Key, kvp.Value);
        return hash;
    }

    // ─── Private helpers ────────────────────────────────────────────────────

    private GraphicsKinds GetGraphicsKinds()
    {
        // ORs together one flag set per cell value, so three icons and one shape give IconValues |
        // Shapes.
        var kinds = GraphicsKinds.None;
        foreach (var graphics in _cellData.Values)
        {
            // Graphics types not listed below contribute nothing, so no properties are registered
            // for them.
            kinds |= graphics switch
            {
                IconStaticCellGraphics => GraphicsKinds.IconValues,
                RatingGaugeStaticCellGraphics => GraphicsKinds.IconValues | GraphicsKinds.RatingGauges,
                HarveyBallStaticCellGraphics => GraphicsKinds.HarveyBalls,
                ShapeStaticCellGraphics => GraphicsKinds.Shapes,
                ChevronStaticCellGraphics => GraphicsKinds.Chevrons,
                _ => GraphicsKinds.None
            };
            // Once all five flags are set, further cells cannot add anything, so the scan stops
            // early.
            if (kinds == GraphicsKinds.All)
            {
                break;
            }
        }

        return kinds;
    }

    /// <summary>
    /// Matches nodes carrying either an icon or a rating gauge annotation, so one icon value serves
    /// both.
    /// </summary>
    private static readonly ISyntaxNodeSelector s_iconValueSelector =
        AnySelector.Create(ImmutableCollectionsMarshal.AsImmutableArray<ISyntaxNodeSelector>([
            new AnnotationTypeSelector<IconSyntaxAnnotation>(),
            new AnnotationTypeSelector<RatingGaugeSyntaxAnnotation>()
        ]));

    private static readonly AnnotationTypeSelector<RatingGaugeSyntaxAnnotation> s_ratingGaugeSelector =
        new();
    private static readonly AnnotationTypeSelector<HarveyBallSyntaxAnnotation> s_harveyBallSelector =
        new();
    private static readonly AnnotationTypeSelector<ShapeSyntaxAnnotation> s_shapeSelector =
        new();
    private static readonly AnnotationTypeSelector<ChevronSyntaxAnnotation> s_chevronSelector =
        new();
    /// <summary>
    /// Selects by filter domain rather than annotation type; used only for the width and height
    /// properties.
    /// </summary>
    private static readonly FilterDomainSelector s_graphicsSelector =
        new(Core.Filtering.FilterDomain.Graphics);

    /// <summary>
    /// Bit flags let GetGraphicsKinds gather every kind present in one pass.
    /// </summary>
    [Flags]
    private enum GraphicsKinds
    {
        None = 0,
        IconValues = 1 << 0,
        RatingGauges = 1 << 1,
        HarveyBalls = 1 << 2,
        Shapes = 1 << 3,
        Chevrons = 1 << 4,
        /// <summary>
        /// Equals 31, the five single-bit flags above combined.
        /// </summary>
        All = (1 << 5) - 1
    }

    // ─── Serialization ──────────────────────────────────────────────────────

    public sealed class Serializer : CompositeSerializer<TableGraphicsCustomization>
    {
        protected override void Configure()
        {
            // Members are assigned straight to the fields listed below.
            SkipConstructor = true;
            // Member ids 0 and 1 identify the stored fields and must stay stable for data that is
            // already saved.
            RegisterMember<ImmutableDictionary<CellStructureKey, IStaticCellGraphics>>(
                0u,
                nameof(_cellData));
            RegisterMember<ImmutableDictionary<CellStructureKey, StaticGraphicsSize>>(
                1u,
                nameof(_cellSizes));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Data without member 1 gets an empty size map, so _cellSizes is not left unset after
            // loading.
            message.SetMigrationDefaultValue(1u, ImmutableDictionary<CellStructureKey, StaticGraphicsSize>.Empty);
        }
    }
}
