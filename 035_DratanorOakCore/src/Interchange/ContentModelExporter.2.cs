/*
 * Turns a plot definition's auxiliaries and auxiliary shapes into serialized chart annotations
 * that refer to categories and series by flat index rather than by structure key.
 * ExportChartAnnotations builds two key-to-index lookups from the chart's data rows and columns,
 * picking which is which from the series direction, and hands them to static helpers that map each
 * auxiliary or shape. A key that cannot be resolved either drops the annotation or leaves one of
 * its index fields null. The result lists the logical auxiliary annotations first, then rectangle
 * callouts, then counters.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Tables;
using Grunt.Chromatics;
using Grunt.Interchange.V1.ContentModel.Definitions;
using DisplayInteractionTarget = Dratanor.Oak.Core.PlotRendering.IInteractionTarget;
using SerializedInteractionTarget = string;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Exports Elaboration chart objects into Grunt serialized chart objects.
/// </summary>
/// <remarks>
/// Contract scope: one chart object at a time. Chart geometry is resolved through the chart
/// composition pipeline and exported as JSON-serializable layout strings.
/// </remarks>
public sealed partial class ContentModelExporter
{
    /// <summary>
    /// Colour schemes exported during the current session.
    /// </summary>
    public IReadOnlyCollection<ColorSchemeDefinition> ExportedColorSchemes => _exportedColorSchemes.Values;

    /// <summary>
    /// Diagnostics emitted during the current session.
    /// </summary>
    public IReadOnlyList<ConversionDiagnostic> Diagnostics => _diagnostics;
    
    /// <summary>
    /// Converts Elaboration chart annotations to Grunt serialized annotations. Returns null when
    /// the plot has no auxiliaries; modifier-produced auxiliary shapes (callouts, arrows, counters)
    /// are emitted alongside the logical annotations.
    /// </summary>
    internal static List<ChartAnnotation>? ExportChartAnnotations(IPlotDefinition plotDef, ChartObject chartObject)
    {
        // IsDefaultOrEmpty treats a default ImmutableArray the same as an empty one, so a plot
        // with neither kind of content exits early with null, the same result as the empty-list
        // case at the end.
        if (plotDef.Auxiliaries.IsDefaultOrEmpty && plotDef.AuxiliaryShapes.IsDefaultOrEmpty)
            return null;

        // Build category index lookup: structure dimension key → flat array index
        var categoryKeyToIndex = new Dictionary<StructureDimensionKey, int>();
        var structure = chartObject.Structure;
        var data = chartObject.Data;
        // When series run along columns, the rows are the categories. For example, with 3 rows and
        // 2 columns in column direction, categories get indexes 0 to 2 and series get 0 to 1.
        var categoryDims = structure.SeriesDirection == DimensionDirection.Column
            ? data.Rows
            : data.Columns;
        for (int i = 0; i < categoryDims.Length; i++)
        {
            // The indexer assignment means that if two dimensions produce the same key, the later
            // dimension's index wins.
            var key = ChartStructure.GenerateDeterministicCategoryKey(categoryDims[i].Key);
            categoryKeyToIndex[key] = i;
        }

        // Build series index lookup
        var seriesKeyToIndex = new Dictionary<SeriesKey, int>();
        var seriesDims = structure.SeriesDirection == DimensionDirection.Column
            ? data.Columns
            : data.Rows;
        for (int i = 0; i < seriesDims.Length; i++)
        {
            // The series keys follow the same rule: a repeated key maps to the last index that
            // produced it.
            var key = ChartStructure.GenerateDeterministicSeriesKey(seriesDims[i].Key);
            seriesKeyToIndex[key] = i;
        }

        var annotations = new List<ChartAnnotation>();
        // This guard is still needed even though the method returned early for the both-empty
        // case. Auxiliaries can be default while AuxiliaryShapes is not, and enumerating a default
        // ImmutableArray throws.
        if (!plotDef.Auxiliaries.IsDefault)
        foreach (var aux in plotDef.Auxiliaries)
        {
            // Each CAGR and value-jump arm matches only when both category keys resolve. If one
            // does not, no later arm accepts that type, so the fallback returns null and the
            // auxiliary is skipped. Series indexes on the clustered variants are optional and
            // become null when unresolved. The cast on the first arm fixes the switch result type
            // to ChartAnnotation.
            var annotation = aux switch
            {
                StackedCagrModifierAuxiliary cagr when
                    categoryKeyToIndex.TryGetValue(cagr.FromCategory, out var fromIdx) &&
                    categoryKeyToIndex.TryGetValue(cagr.ToCategory, out var toIdx) =>
                    (ChartAnnotation)new CagrChartAnnotation
                    {
                        FromCategoryIndex = fromIdx,
                        ToCategoryIndex = toIdx
                    },
                ClusteredCagrModifierAuxiliary cagr when
                    categoryKeyToIndex.TryGetValue(cagr.FromCategory, out var fromIdx) &&
                    categoryKeyToIndex.TryGetValue(cagr.ToCategory, out var toIdx) =>
                    new CagrChartAnnotation
                    {
                        FromCategoryIndex = fromIdx,
                        ToCategoryIndex = toIdx,
                        FromSeriesIndex = seriesKeyToIndex.TryGetValue(cagr.FromSeries, out var fsIdx) ? fsIdx : null,
                        ToSeriesIndex = seriesKeyToIndex.TryGetValue(cagr.ToSeries, out var tsIdx) ? tsIdx : null
                    },
                StackedValueJumpModifierAuxiliary vj when
                    categoryKeyToIndex.TryGetValue(vj.FromCategory, out var fromIdx) &&
                    categoryKeyToIndex.TryGetValue(vj.ToCategory, out var toIdx) =>
                    new ValueJumpChartAnnotation
                    {
                        FromCategoryIndex = fromIdx,
                        ToCategoryIndex = toIdx
                    },
                ClusteredValueJumpModifierAuxiliary vj when
                    categoryKeyToIndex.TryGetValue(vj.FromCategory, out var fromIdx) &&
                    categoryKeyToIndex.TryGetValue(vj.ToCategory, out var toIdx) =>
                    new ValueJumpChartAnnotation
                    {
                        FromCategoryIndex = fromIdx,
                        ToCategoryIndex = toIdx,
                        FromSeriesIndex = seriesKeyToIndex.TryGetValue(vj.FromSeries, out var fsIdx) ? fsIdx : null,
                        ToSeriesIndex = seriesKeyToIndex.TryGetValue(vj.ToSeries, out var tsIdx) ? tsIdx : null
                    },
                ValueLineModifierAuxiliary vla => ExportValueLineAnnotation(vla),
                LevelDifferenceModifierAuxiliary ld => ExportLevelDifferenceAnnotation(ld, categoryKeyToIndex, seriesKeyToIndex),
                ConnectorModifierAuxiliary => new ConnectorChartAnnotation(),
                _ => null
            };

            // Null results come from unknown auxiliary types, unresolved category keys, an unknown
            // value-line mode, or a level difference whose endpoints lack category indexes.
            if (annotation is not null)
                annotations.Add(annotation);
        }

        // Export geometry-derived auxiliary shapes (callouts, arrows, and counters produced by modifiers).
        if (!plotDef.AuxiliaryShapes.IsDefaultOrEmpty)
            ExportAuxiliaryShapes(plotDef.AuxiliaryShapes, annotations, categoryKeyToIndex, seriesKeyToIndex);

        // An empty list collapses to null so that callers see the same result as for a plot with
        // no auxiliaries.
        return annotations.Count > 0 ? annotations : null;
    }

    /// <summary>
    /// Adds one callout per rectangle and one counter annotation per counter. Arrows are never
    /// exported on their own: they contribute only to the callout of the rectangle they start from,
    /// so an arrow not starting at a rectangle leaves no trace.
    /// </summary>
    private static void ExportAuxiliaryShapes(
        ImmutableArray<IAuxiliaryShape> shapes,
        List<ChartAnnotation> annotations,
        Dictionary<StructureDimensionKey, int> categoryKeyToIndex,
        Dictionary<SeriesKey, int> seriesKeyToIndex)
    {
        // Separate rectangles (will absorb arrow references) from arrows and counters
        var rectangles = new List<RectangleAuxiliaryShape>();
        var arrows = new List<ArrowAuxiliaryShape>();
        var counters = new List<CounterAuxiliaryShape>();
        foreach (var shape in shapes)
        {
            // Shapes that are not rectangles, arrows or counters match no case and are ignored.
            switch (shape)
            {
                case RectangleAuxiliaryShape r: rectangles.Add(r); break;
                case ArrowAuxiliaryShape a: arrows.Add(a); break;
                case CounterAuxiliaryShape c: counters.Add(c); break;
            }
        }

        // Export each rectangle as a callout, together with the arrow that starts at it
        foreach (var rect in rectangles)
        {
            // Only the first arrow whose start point is relative to this rectangle's key is used.
            // Any further arrows from the same rectangle are ignored.
            var arrow = arrows.FirstOrDefault(a => a.From is AuxiliaryShapeRelativeInteractionPoint p && p.Key == rect.Key);
            int? catIdx = null, serIdx = null;
            string? targetType = null, offsetDir = null;
            // The anchor prefers the arrow's end point when it is data-point relative. Otherwise
            // it falls back to the rectangle's own position. If neither is data-point relative,
            // every positional field stays null.
            var anchor = arrow?.To as DataPointRelativeInteractionPoint ?? rect.Position as DataPointRelativeInteractionPoint;
            if (anchor is not null)
            {
                var (ctgIdx, serIdxVal, tt) = ExportInteractionTarget(anchor.Target, categoryKeyToIndex, seriesKeyToIndex);
                // The -1 category sentinel becomes null while the series index and target type are
                // kept. For example, a slice target yields a null category, its series index and
                // "sliceCenter".
                catIdx = ctgIdx >= 0 ? ctgIdx : null;
                serIdx = serIdxVal;
                targetType = tt;
                offsetDir = ExportOffsetDirection(anchor.OffsetDirection);
            }
            
            // A null Content string becomes empty. Every shape type other than Textbox is written
            // as "rectangle". Only the front layer is named; all other layers give null. A cap
            // value of 0 means "none" and any other value means "arrow"; both styles are null when
            // the rectangle has no arrow.
            var callout = new CalloutChartAnnotation
            {
                Text = rect.Content.ToString() ?? "",
                ShapeType = rect.ShapeType == Core.SyntaxStructure.Annotations.AuxiliaryShapes.AuxiliaryShapeType.Textbox ? "textbox" : "rectangle",
                RenderLayer = rect.RenderPosition.Layer == RenderLayer.Front ? "front" : null,
                ArrowTipStyle = arrow is not null ? (arrow.EndCap == 0 ? "none" : "arrow") : null,
                ArrowBaseStyle = arrow is not null ? (arrow.StartCap == 0 ? "none" : "arrow") : null,
                CategoryIndex = catIdx,
                SeriesIndex = serIdx,
                TargetType = targetType,
                OffsetDirection = offsetDir
            };
            annotations.Add(callout);
        }
        
        // Export counters independently — every counter emits a chart annotation regardless of
        // whether it has an accompanying arrow or anchor.
        foreach (var counter in counters)
        {
            int? catIdx = null, serIdx = null;
            string? targetType = null, offsetDir = null;
            // A counter is anchored only through its Center. A counter whose center is not
            // data-point relative is still exported, with all positional fields null.
            if (counter.Center is DataPointRelativeInteractionPoint dp)
            {
                var (ctgIdx, serIdxVal, tt) = ExportInteractionTarget(dp.Target, categoryKeyToIndex, seriesKeyToIndex);
                catIdx = ctgIdx >= 0 ? ctgIdx : null;
                serIdx = serIdxVal;
                targetType = tt;
                offsetDir = ExportOffsetDirection(dp.OffsetDirection);
            }
            // InsertionNumber is narrowed to int by an explicit cast.
            var counterAnnotation = new CounterChartAnnotation
            {
                Text = counter.Content.ToString() ?? "",
                RenderLayer = counter.RenderPosition.Layer == RenderLayer.Front ? "front" : null,
                CategoryIndex = catIdx,
                SeriesIndex = serIdx,
                TargetType = targetType,
                OffsetDirection = offsetDir,
                InsertionNumber = (int)counter.InsertionNumber
            };
            annotations.Add(counterAnnotation);
        }    
    }
    
    /// <summary>
    /// Directions without a listed arm map to null rather than to "auto".
    /// </summary>
    private static string? ExportOffsetDirection(CalloutOffsetDirection dir) => dir switch
    {
        CalloutOffsetDirection.Auto => "auto",
        CalloutOffsetDirection.Above => "above",
        CalloutOffsetDirection.AboveRight => "aboveRight",
        CalloutOffsetDirection.Right => "right",
        CalloutOffsetDirection.BelowRight => "belowRight",
        CalloutOffsetDirection.Below => "below",
        CalloutOffsetDirection.BelowLeft => "belowLeft",
        CalloutOffsetDirection.Left => "left",
        CalloutOffsetDirection.AboveLeft => "aboveLeft",
        _ => null
    };

    /// <summary>
    /// Manual mode carries its value converted to double, while average mode carries no value. Any
    /// other mode returns null, which drops the annotation.
    /// </summary>
    private static ValueLineChartAnnotation? ExportValueLineAnnotation(ValueLineModifierAuxiliary vla) => vla.Mode switch
    {
        ManualValueLineAuxiliaryMode manual => new ValueLineChartAnnotation
        {
            Mode = "manual",
            Value = (double)manual.Value
        },
        AverageValueLineAuxiliaryMode => new ValueLineChartAnnotation { Mode = "average" },
        _ => null
    };

    private static LevelDifferenceChartAnnotation? ExportLevelDifferenceAnnotation(
        LevelDifferenceModifierAuxiliary ld,
        Dictionary<StructureDimensionKey, int> categoryKeyToIndex,
        Dictionary<SeriesKey, int> seriesKeyToIndex)
    {
        // Both endpoints go through the same target mapping, so a segment endpoint can carry a
        // series index while a stack endpoint carries none.
        var (fromCatIdx, fromSerIdx, fromTarget) = ExportInteractionTarget(ld.From, categoryKeyToIndex, seriesKeyToIndex);
        var (toCatIdx, toSerIdx, toTarget) = ExportInteractionTarget(ld.To, categoryKeyToIndex, seriesKeyToIndex);

        // Both ends need a category index. Slice targets and unresolved categories return -1, so
        // level differences involving them are dropped entirely.
        if (fromCatIdx < 0 || toCatIdx < 0) return null;

        // The placement is mapped from the endpoint targets as well as from the placement itself,
        // because the after-category forms are expressed relative to the from or to category.
        var placement = ExportLevelDifferencePlacement(ld.Placement, ld.From, ld.To);

        return new LevelDifferenceChartAnnotation
        {
            FromCategoryIndex = fromCatIdx,
            ToCategoryIndex = toCatIdx,
            FromTargetType = fromTarget,
            ToTargetType = toTarget,
            FromSeriesIndex = fromSerIdx,
            ToSeriesIndex = toSerIdx,
            Placement = placement
        };
    }

    /// <summary>
    /// Maps a display target to a category index, an optional series index and a target-type
    /// string. A category target whose key is missing fails its guard and reaches the default arm,
    /// giving (-1, null, null). A slice target never has a category, so it returns -1 with its
    /// series index. A segment keeps its category even when its series is unresolved.
    /// </summary>
    private static (int CategoryIndex, int? SeriesIndex, SerializedInteractionTarget? TargetType) ExportInteractionTarget(
        DisplayInteractionTarget target,
        Dictionary<StructureDimensionKey, int> categoryKeyToIndex,
        Dictionary<SeriesKey, int> seriesKeyToIndex)
    {
        return target switch
        {
            AtZero z when categoryKeyToIndex.TryGetValue(z.Category, out var catIdx)
                => (catIdx, null, "zero"),
            AtSegment s when categoryKeyToIndex.TryGetValue(s.Category, out var catIdx)
                => (catIdx, seriesKeyToIndex.TryGetValue(s.Series, out var serIdx) ? serIdx : null, "segment"),
            AtStackTop st when categoryKeyToIndex.TryGetValue(st.Category, out var catIdx)
                => (catIdx, null, "stackTop"),
            AtStackBottom sb when categoryKeyToIndex.TryGetValue(sb.Category, out var catIdx)
                => (catIdx, null, "stackBottom"),
            AtStackNet sn when categoryKeyToIndex.TryGetValue(sn.Category, out var catIdx)
                => (catIdx, null, "stackNet"),
            AtSlice sl when seriesKeyToIndex.TryGetValue(sl.Series, out var serIdx)
                => (-1, serIdx, sl.AtEdge ? "sliceEdge" : "sliceCenter"),
            _ => (-1, null, null)
        };
    }

    /// <summary>
    /// Far is tested before near, so a placement with both flags set exports "far". For an
    /// after-category placement the from category is compared first, so when both endpoints share
    /// that category the result is "afterFromCategory". A category matching neither endpoint yields
    /// null.
    /// </summary>
    private static string? ExportLevelDifferencePlacement(ILevelDifferencePlacement placement,
        DisplayInteractionTarget from, DisplayInteractionTarget to) => placement switch
    {
        StandardLevelDifferencePlacement standard when standard.IsFar => "far",
        StandardLevelDifferencePlacement standard when standard.IsNear => "near",
        AfterCategoryLevelDifferencePlacement after when from is ICategoryTarget fromCat && after.Category == fromCat.Category
            => "afterFromCategory",
        AfterCategoryLevelDifferencePlacement after when to is ICategoryTarget toCat && after.Category == toCat.Category
            => "afterToCategory",
        _ => null
    };
}
