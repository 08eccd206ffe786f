/*
 * Turns interchange chart annotations into the document model's modifier auxiliaries and auxiliary
 * shapes, and turns an inline legend definition into a legend object. Annotation indices are
 * checked against the category and series dimension lists and then mapped to structure keys
 * through ChartStructure's deterministic key generators. Modifier annotations whose indices or
 * modes cannot be resolved are dropped without any diagnostic. Shape annotations are always
 * emitted, using fallback targets and styles instead. The importer's collected diagnostics and
 * imported resources are exposed here as read-only lists.
 */
using System.Collections.Immutable;
using Grunt.Interchange.V1.ContentModel;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Upgrades;
using ChartAnnotation = Grunt.Interchange.V1.ContentModel.Definitions.ChartAnnotation;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
{
    /// <summary>
    /// Read-only view over the importer's diagnostic collection; ClearDiagnostics below empties
    /// that same collection.
    /// </summary>
    public IReadOnlyList<ConversionDiagnostic> Diagnostics => _diagnostics;

    public void ClearDiagnostics() => _diagnostics.Clear();

    /// <summary>
    /// Read-only view over the resources the importer has recorded.
    /// </summary>
    public IReadOnlyList<IResourceItem> ImportedResources => _importedResources;

    // ── Chart Annotation Conversion ─────────────────────────────────────

    internal static (ImmutableArray<IModifierAuxiliary> Modifiers, ImmutableArray<IAuxiliaryShape> Shapes)
        ConvertChartAnnotationsFromDimensions(
            IReadOnlyList<ChartAnnotation> annotations,
            ImmutableArray<DataDimensionDefinition> categoryDimensions,
            ImmutableArray<DataDimensionDefinition> seriesDimensions)
    {
        // Modifier annotations and shape annotations go to separate builders, so the caller
        // receives two independent arrays in annotation order.
        var modifiers = ImmutableArray.CreateBuilder<IModifierAuxiliary>();
        var shapes = ImmutableArray.CreateBuilder<IAuxiliaryShape>();

        foreach (ChartAnnotation annotation in annotations)
        {
            // The switch has no default branch, so annotation types not listed here produce
            // nothing. A null result from a converter is also skipped silently, because these
            // static helpers have no access to the diagnostics list.
            switch (annotation)
            {
                case CagrChartAnnotation cagr:
                    {
                        IModifierAuxiliary? modifier = ConvertCagrAnnotation(cagr, categoryDimensions, seriesDimensions);
                        if (modifier is not null) modifiers.Add(modifier);
                    }
                    break;

                case ValueJumpChartAnnotation jump:
                    {
                        IModifierAuxiliary? modifier = ConvertValueJumpAnnotation(jump, categoryDimensions, seriesDimensions);
                        if (modifier is not null) modifiers.Add(modifier);
                    }
                    break;

                case ValueLineChartAnnotation vl:
                    {
                        ValueLineModifierAuxiliary? modifier = ConvertValueLineAnnotation(vl);
                        if (modifier is not null) modifiers.Add(modifier);
                    }
                    break;

                case LevelDifferenceChartAnnotation ld:
                    {
                        LevelDifferenceModifierAuxiliary? modifier = ConvertLevelDifferenceAnnotation(ld, categoryDimensions, seriesDimensions);
                        if (modifier is not null) modifiers.Add(modifier);
                    }
                    break;

                // A connector carries no data from the annotation, so only a fresh unique key is
                // needed.
                case ConnectorChartAnnotation:
                    modifiers.Add(new ConnectorModifierAuxiliary(ModifierAuxiliaryKey.CreateUnique()));
                    break;

                // Callouts and counters append to the shape builder themselves, because a single
                // callout can yield both a box and an arrow.
                case CalloutChartAnnotation callout:
                    ConvertCalloutAnnotation(callout, categoryDimensions, seriesDimensions, shapes);
                    break;

                case CounterChartAnnotation counter:
                    ConvertCounterAnnotation(counter, categoryDimensions, seriesDimensions, shapes);
                    break;
            }
        }

        return (modifiers.ToImmutable(), shapes.ToImmutable());
    }

    /// <summary>
    /// Both category indices must fall in range, otherwise the annotation is dropped. For example,
    /// FromCategoryIndex 0 and ToCategoryIndex 3 with three categories returns null.
    /// </summary>
    private static IModifierAuxiliary? ConvertCagrAnnotation(
        CagrChartAnnotation cagr,
        ImmutableArray<DataDimensionDefinition> categoryDimensions,
        ImmutableArray<DataDimensionDefinition> seriesDimensions)
    {
        if (cagr.FromCategoryIndex < 0 || cagr.FromCategoryIndex >= categoryDimensions.Length
            || cagr.ToCategoryIndex < 0 || cagr.ToCategoryIndex >= categoryDimensions.Length)
            return null;

        StructureDimensionKey fromKey = ChartStructure.GenerateDeterministicCategoryKey(categoryDimensions[cagr.FromCategoryIndex].Key);
        StructureDimensionKey toKey = ChartStructure.GenerateDeterministicCategoryKey(categoryDimensions[cagr.ToCategoryIndex].Key);
        ModifierAuxiliaryKey auxKey = ModifierAuxiliaryKey.CreateUnique();

        // The clustered form is chosen only when both series indices are present. If either one is
        // missing, the stacked form is built and any lone series index is ignored.
        if (cagr.FromSeriesIndex.HasValue && cagr.ToSeriesIndex.HasValue)
        {
            int sFrom = cagr.FromSeriesIndex.Value;
            int sTo = cagr.ToSeriesIndex.Value;
            // Once both series indices are supplied, both must be in range. An out-of-range one
            // drops the annotation rather than falling back to the stacked form.
            if (sFrom < 0 || sFrom >= seriesDimensions.Length || sTo < 0 || sTo >= seriesDimensions.Length)
                return null;

            SeriesKey fromSeries = ChartStructure.GenerateDeterministicSeriesKey(seriesDimensions[sFrom].Key);
            SeriesKey toSeries = ChartStructure.GenerateDeterministicSeriesKey(seriesDimensions[sTo].Key);

            return ClusteredCagrModifierAuxiliary.Create(auxKey, fromKey, toKey, fromSeries, toSeries);
        }
        else
        {
            return StackedCagrModifierAuxiliary.Create(auxKey, fromKey, toKey);
        }
    }

    /// <summary>
    /// Follows the same validation and clustered-or-stacked choice as the CAGR conversion, but
    /// produces value-jump modifiers.
    /// </summary>
    private static IModifierAuxiliary? ConvertValueJumpAnnotation(
        ValueJumpChartAnnotation jump,
        ImmutableArray<DataDimensionDefinition> categoryDimensions,
        ImmutableArray<DataDimensionDefinition> seriesDimensions)
    {
        if (jump.FromCategoryIndex < 0 || jump.FromCategoryIndex >= categoryDimensions.Length
            || jump.ToCategoryIndex < 0 || jump.ToCategoryIndex >= categoryDimensions.Length)
            return null;

        StructureDimensionKey fromKey = ChartStructure.GenerateDeterministicCategoryKey(categoryDimensions[jump.FromCategoryIndex].Key);
        StructureDimensionKey toKey = ChartStructure.GenerateDeterministicCategoryKey(categoryDimensions[jump.ToCategoryIndex].Key);
        ModifierAuxiliaryKey auxKey = ModifierAuxiliaryKey.CreateUnique();

        if (jump.FromSeriesIndex.HasValue && jump.ToSeriesIndex.HasValue)
        {
            int sFrom = jump.FromSeriesIndex.Value;
            int sTo = jump.ToSeriesIndex.Value;
            if (sFrom < 0 || sFrom >= seriesDimensions.Length || sTo < 0 || sTo >= seriesDimensions.Length)
                return null;

            SeriesKey fromSeries = ChartStructure.GenerateDeterministicSeriesKey(seriesDimensions[sFrom].Key);
            SeriesKey toSeries = ChartStructure.GenerateDeterministicSeriesKey(seriesDimensions[sTo].Key);

            return ClusteredValueJumpModifierAuxiliary.Create(auxKey, fromKey, toKey, fromSeries, toSeries);
        }
        else
        {
            return StackedValueJumpModifierAuxiliary.Create(auxKey, fromKey, toKey);
        }
    }

    private static ValueLineModifierAuxiliary? ConvertValueLineAnnotation(ValueLineChartAnnotation vl)
    {
        ModifierAuxiliaryKey key = ModifierAuxiliaryKey.CreateUnique();

        // "manual" needs a value; "manual" without one, an unknown mode, or a null mode all give
        // null, and the annotation is dropped. "average" ignores Value entirely.
        IValueLineAuxiliaryMode? mode = vl.Mode switch
        {
            "manual" when vl.Value.HasValue
                => ManualValueLineAuxiliaryMode.Create(vl.Value.Value),
            "average"
                => AverageValueLineAuxiliaryMode.Instance,
            _ => null
        };

        if (mode is null)
            return null;

        return new ValueLineModifierAuxiliary(key, mode);
    }

    /// <summary>
    /// Both category indices must be valid and both endpoint targets must resolve, or the whole
    /// level difference is dropped. Placement never causes a drop, because unknown placements fall
    /// back to Far.
    /// </summary>
    private static LevelDifferenceModifierAuxiliary? ConvertLevelDifferenceAnnotation(
        LevelDifferenceChartAnnotation ld,
        ImmutableArray<DataDimensionDefinition> categoryDimensions,
        ImmutableArray<DataDimensionDefinition> seriesDimensions)
    {
        if (ld.FromCategoryIndex < 0 || ld.FromCategoryIndex >= categoryDimensions.Length
            || ld.ToCategoryIndex < 0 || ld.ToCategoryIndex >= categoryDimensions.Length)
            return null;

        StructureDimensionKey fromCatKey = ChartStructure.GenerateDeterministicCategoryKey(categoryDimensions[ld.FromCategoryIndex].Key);
        StructureDimensionKey toCatKey = ChartStructure.GenerateDeterministicCategoryKey(categoryDimensions[ld.ToCategoryIndex].Key);

        IInteractionTarget? fromTarget = ConvertInteractionTarget(ld.FromTargetType, fromCatKey, ld.FromSeriesIndex, seriesDimensions);
        IInteractionTarget? toTarget = ConvertInteractionTarget(ld.ToTargetType, toCatKey, ld.ToSeriesIndex, seriesDimensions);

        // A null here comes from an unrecognised target type or from a "segment" target whose
        // series index is missing or out of range.
        if (fromTarget is null || toTarget is null)
            return null;

        ILevelDifferencePlacement placement = ConvertLevelDifferencePlacement(ld.Placement, fromCatKey, toCatKey);

        return new LevelDifferenceModifierAuxiliary(ModifierAuxiliaryKey.CreateUnique(), fromTarget, toTarget, placement);
    }

    /// <summary>
    /// Unlike ConvertTargetType below, this returns null for unknown strings, which lets the caller
    /// reject the annotation. A null target type defaults to the stack top. A "segment" whose guard
    /// fails falls through to the discard arm and also yields null.
    /// </summary>
    private static IInteractionTarget? ConvertInteractionTarget(
        string targetType, StructureDimensionKey categoryKey,
        int? seriesIndex, ImmutableArray<DataDimensionDefinition> seriesDimensions)
    {
        return targetType switch
        {
            "zero" => new AtZero(categoryKey),
            "segment" when seriesIndex.HasValue && seriesIndex.Value >= 0 && seriesIndex.Value < seriesDimensions.Length
                => new AtSegment(categoryKey, ChartStructure.GenerateDeterministicSeriesKey(seriesDimensions[seriesIndex.Value].Key)),
            "stackTop" => new AtStackTop(categoryKey),
            "stackBottom" => new AtStackBottom(categoryKey),
            "stackNet" => new AtStackNet(categoryKey),
            null => new AtStackTop(categoryKey),
            _ => null
        };
    }

    /// <summary>
    /// A null or unrecognised placement string matches only the discard arm and becomes Far. The
    /// two "after" placements anchor to the from or to category key passed in.
    /// </summary>
    private static ILevelDifferencePlacement ConvertLevelDifferencePlacement(
        string placement, StructureDimensionKey fromCatKey, StructureDimensionKey toCatKey)
    {
        return placement switch
        {
            "far" => StandardLevelDifferencePlacement.Far,
            "near" => StandardLevelDifferencePlacement.Near,
            "afterFromCategory" => new AfterCategoryLevelDifferencePlacement(fromCatKey),
            "afterToCategory" => new AfterCategoryLevelDifferencePlacement(toCatKey),
            _ => StandardLevelDifferencePlacement.Far
        };
    }

    /// <summary>
    /// Always adds the callout box; adds an arrow only when an arrow style is given. The box is
    /// auto-width, and both shapes sit at order 0 of the chosen layer.
    /// </summary>
    private static void ConvertCalloutAnnotation(
        CalloutChartAnnotation callout,
        ImmutableArray<DataDimensionDefinition> categoryDimensions,
        ImmutableArray<DataDimensionDefinition> seriesDimensions,
        ImmutableArray<IAuxiliaryShape>.Builder shapeBuilder)
    {
        AuxiliaryShapeKey shapeKey = AuxiliaryShapeKey.CreateUnique();
        // Any shape type other than "textbox", including null, becomes a rectangle.
        AuxiliaryShapeType shapeType = callout.ShapeType == "textbox" ? AuxiliaryShapeType.Textbox : AuxiliaryShapeType.Rectangle;
        // Only the exact string "front" selects the front layer; null and any other value select
        // the back.
        RenderLayer renderLayer = callout.RenderLayer == "front" ? RenderLayer.Front : RenderLayer.Back;
        // A null text becomes an empty text instead of failing.
        Text text = Text.FromString(callout.Text ?? "");

        IAuxiliaryShapeInteractionPoint point = BuildDataPointInteractionPoint(
            callout.CategoryIndex, callout.SeriesIndex, callout.TargetType, callout.OffsetDirection,
            categoryDimensions, seriesDimensions);

        RectangleAuxiliaryShape rect = new(
            point, shapeKey, shapeType, text,
            AutoWidthSizeMode.Instance,
            new RenderPosition(renderLayer, 0));

        shapeBuilder.Add(rect);

        // The arrow is created if either style string is non-null, even when neither equals
        // "arrow". In that case both ends get CapStyle.None.
        if (callout.ArrowTipStyle is not null || callout.ArrowBaseStyle is not null)
        {
            AuxiliaryShapeKey arrowKey = AuxiliaryShapeKey.CreateUnique();
            // Each end gets an arrow cap only for the exact value "arrow"; any other value gives
            // no cap.
            CapStyle baseCap = callout.ArrowBaseStyle == "arrow" ? CapStyle.ArrowAtTip : CapStyle.None;
            CapStyle tipCap = callout.ArrowTipStyle == "arrow" ? CapStyle.ArrowAtTip : CapStyle.None;

            // The arrow starts at the callout box, found through shapeKey, and ends at the same
            // data point the box targets. The box must therefore keep shapeKey for the arrow to
            // stay attached.
            ArrowAuxiliaryShape arrow = new(
                new AuxiliaryShapeRelativeInteractionPoint(shapeKey),
                point,
                baseCap, tipCap,
                arrowKey,
                new RenderPosition(renderLayer, 0));

            shapeBuilder.Add(arrow);
        }
    }

    /// <summary>
    /// Builds a single counter shape with the same point, layer and text rules as callouts. A
    /// missing insertion number becomes 0.
    /// </summary>
    private static void ConvertCounterAnnotation(
        CounterChartAnnotation counter,
        ImmutableArray<DataDimensionDefinition> categoryDimensions,
        ImmutableArray<DataDimensionDefinition> seriesDimensions,
        ImmutableArray<IAuxiliaryShape>.Builder shapeBuilder)
    {
        AuxiliaryShapeKey shapeKey = AuxiliaryShapeKey.CreateUnique();
        RenderLayer renderLayer = counter.RenderLayer == "front" ? RenderLayer.Front : RenderLayer.Back;
        Text text = Text.FromString(counter.Text ?? "");

        IAuxiliaryShapeInteractionPoint point = BuildDataPointInteractionPoint(
            counter.CategoryIndex, counter.SeriesIndex, counter.TargetType, counter.OffsetDirection,
            categoryDimensions, seriesDimensions);

        CounterAuxiliaryShape shape = new(
            shapeKey, point, text,
            new RenderPosition(renderLayer, 0),
            (uint)(counter.InsertionNumber ?? 0));

        shapeBuilder.Add(shape);
    }

    /// <summary>
    /// Resolves the anchor that callouts and counters share. Slice targets need only a valid series
    /// index. Every other target needs a valid category index, or the anchor becomes an absolute
    /// position at the default location.
    /// </summary>
    private static IAuxiliaryShapeInteractionPoint BuildDataPointInteractionPoint(
        int? categoryIndex, int? seriesIndex,
        string targetType, string offsetDirection,
        ImmutableArray<DataDimensionDefinition> categoryDimensions,
        ImmutableArray<DataDimensionDefinition> seriesDimensions)
    {
        // A null or unrecognised direction falls back to Auto, the same as "auto".
        CalloutOffsetDirection calloutOffset = offsetDirection switch
        {
            "auto" => CalloutOffsetDirection.Auto,
            "above" => CalloutOffsetDirection.Above,
            "aboveRight" => CalloutOffsetDirection.AboveRight,
            "right" => CalloutOffsetDirection.Right,
            "belowRight" => CalloutOffsetDirection.BelowRight,
            "below" => CalloutOffsetDirection.Below,
            "belowLeft" => CalloutOffsetDirection.BelowLeft,
            "left" => CalloutOffsetDirection.Left,
            "aboveLeft" => CalloutOffsetDirection.AboveLeft,
            _ => CalloutOffsetDirection.Auto
        };

        // If a slice target has a missing or out-of-range series index, it does not fail here. It
        // falls through to the category path, where ConvertTargetType turns it into a stack-top
        // target for that category.
        if ((targetType == "sliceCenter" || targetType == "sliceEdge")
            && seriesIndex.HasValue && seriesIndex.Value >= 0 && seriesIndex.Value < seriesDimensions.Length)
        {
            SeriesKey seriesKey = ChartStructure.GenerateDeterministicSeriesKey(seriesDimensions[seriesIndex.Value].Key);
            // The AtSlice flag is true only for "sliceEdge", so "sliceCenter" passes false.
            return new DataPointRelativeInteractionPoint(
                new AtSlice(seriesKey, targetType == "sliceEdge"),
                calloutOffset);
        }

        // A missing category index and an out-of-range one are treated the same way: the shape is
        // still produced, but it is no longer tied to any data point.
        if (!categoryIndex.HasValue || categoryIndex.Value < 0 || categoryIndex.Value >= categoryDimensions.Length)
            return new AbsolutePositionInteractionPoint(default);

        StructureDimensionKey catKey = ChartStructure.GenerateDeterministicCategoryKey(categoryDimensions[categoryIndex.Value].Key);
        IInteractionTarget interactionTarget = ConvertTargetType(targetType, catKey, seriesIndex, seriesDimensions);

        return new DataPointRelativeInteractionPoint(interactionTarget, calloutOffset);
    }

    /// <summary>
    /// Never returns null, unlike ConvertInteractionTarget. An unknown or null type, or a "segment"
    /// with an invalid series index, all fall back to the stack top. For example, "segment" with
    /// series index 5 and two series gives AtStackTop.
    /// </summary>
    private static IInteractionTarget ConvertTargetType(
        string targetType, StructureDimensionKey catKey,
        int? seriesIndex, ImmutableArray<DataDimensionDefinition> seriesDimensions)
    {
        return targetType switch
        {
            "zero" => new AtZero(catKey),
            "segment" when seriesIndex.HasValue && seriesIndex.Value >= 0 && seriesIndex.Value < seriesDimensions.Length
                => new AtSegment(catKey, ChartStructure.GenerateDeterministicSeriesKey(seriesDimensions[seriesIndex.Value].Key)),
            "stackTop" => new AtStackTop(catKey),
            "stackBottom" => new AtStackBottom(catKey),
            "stackNet" => new AtStackNet(catKey),
            _ => new AtStackTop(catKey)
        };
    }

    /// <summary>
    /// Returns a legend object only for an inline legend definition, and only when the chart
    /// already defers its legend placement to a separate legend. In every other case it returns
    /// null and no legend is created.
    /// </summary>
    public ChartLegendObject? ConvertChartLegend(global::Grunt.Interchange.V1.ContentModel.Definitions.Chart chartDef, ChartObject chartObject)
    {
        if (chartDef.Legend is not ChartLegendInline inline) return null;

        if (chartObject.LegendPosition != ChartLegendPosition.DeferToLegend)
        {
            return null;
        }

        // The legend is bound to the chart's plot definition key and reuses the chart's
        // localization info.
        PlotDefinitionKey plotDefinitionKey = chartObject.Structure.PlotDefinition.Key;
        LocalizationInfo localizationInfo = chartObject.LocalizationInfo;

        // End maps to Right and Center to Center; any other alignment value gives Left.
        HorizontalAlignment alignment = inline.Alignment switch
        {
            LegendAlignment.Center => HorizontalAlignment.Center,
            LegendAlignment.End => HorizontalAlignment.Right,
            _ => HorizontalAlignment.Left
        };

        ChartLegendObject legend = ChartLegendObject.Create(
            PageObjectKey.CreateUnique(),
            plotDefinitionKey,
            localizationInfo,
            alignment);

        // Only ReverseOrder changes the sorting mode; every other value keeps the legend's default
        // mode from Create.
        if (inline.Sorting == LegendSorting.ReverseOrder)
            legend = legend.WithSortingMode(LegendSortingMode.ReversedVisual);

        // Map hidden series ids → deleted series keys
        if (inline.HiddenSeries is { Count: > 0 })
        {
            // Each hidden series id is parsed as a GUID and used directly as a series key. Ids
            // that fail to parse map to SeriesKey.Empty and are then filtered out. For example,
            // ["abc", a valid GUID] yields one deleted key. Duplicate ids are not removed.
            ImmutableArray<SeriesKey> deletedKeys = [.. inline.HiddenSeries
                .Select(s => Guid.TryParse(s, out Guid g) ? new SeriesKey(g) : SeriesKey.Empty)
                .Where(s => s != SeriesKey.Empty)];
            legend = legend.WithDeletedSeries(deletedKeys);
        }

        return legend;
    }
}
