/*
 * Translates parts of a v1 content-model chart into Oak settings. It covers the linear axis scale
 * and number format, waterfall options, the radar start angle, and explicit series and category
 * lists. References by record, category or series index are resolved against the row or column
 * dimensions of the embedded data, chosen by the dimension direction. They are then turned into
 * keys through ChartStructure's deterministic key generators. Each helper takes an immutable Oak
 * value and returns a modified copy, and keeps the input as it was when the v1 field is absent or
 * cannot be resolved. The radar start angle depends on how many categories are visible, so it can
 * be recomputed once external data is combined with the chart's own data.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Converts Grunt v1 content model chart definitions into Oak <see cref="ChartObject"/> instances.
/// </summary>
public sealed partial class ContentModelImporter
{
    /// <summary>
    /// Only v1 fields that are set override the incoming settings. Fixed extents and a fixed major
    /// tick become Manual values, while any other extent or tick kind leaves the existing value
    /// untouched. Gridlines can only be switched on here: a hidden v1 gridline keeps whatever the
    /// settings already had.
    /// </summary>
    private static ValueAxisSettings ApplyLinearAxisScale(
        ValueAxisSettings settings,
        global::Grunt.Interchange.V1.ContentModel.Definitions.LinearAxis axis)
    {
        // min / max bounds
        if (axis.Scale.Minimum is global::Grunt.Interchange.V1.ContentModel.Definitions.AxisExtentFixed minFixed)
            settings = settings.WithMinValue(ModableValue<double, AxisValueMode>.Create(minFixed.Value, AxisValueMode.Manual));
        if (axis.Scale.Maximum is global::Grunt.Interchange.V1.ContentModel.Definitions.AxisExtentFixed maxFixed)
            settings = settings.WithMaxValue(ModableValue<double, AxisValueMode>.Create(maxFixed.Value, AxisValueMode.Manual));

        // major tick interval
        if (axis.Scale.MajorTick is global::Grunt.Interchange.V1.ContentModel.Definitions.TickIntervalFixed majorFixed)
            settings = settings.WithMajorValue(ModableValue<double>.Manual(majorFixed.Step));

        // show gridlines — only apply when true
        if (axis.Gridlines.Visible)
            settings = settings.WithShowGridlines(true);

        // axis number format override
        if (axis.NumberFormat is global::Grunt.Interchange.V1.ContentModel.Definitions.AxisNumberFormat axf)
            settings = settings.WithNumberFormatSettings(ImportAxisNumberFormat(axf, settings.NumberFormatSettings));

        // axis breaks
        if (axis.Scale.Breaks.Count > 0)
        {
            // The builder is sized to the break count, and every v1 break produces exactly one Oak
            // break.
            var breakSettingBuilder = ImmutableArray.CreateBuilder<IAxisBreak>(axis.Scale.Breaks.Count);
            foreach (var v1Break in axis.Scale.Breaks)
            {
                // v1 BreakCoverage = fraction of chart body the break occupies (0–100, e.g. 10 = 10%)
                // Oak RatioAxisBreak.Ratio = fraction of chart length the BODY occupies (0–1); break occupies (1 - ratio)
                // → Oak ratio = 1 - coverage / 100
                var bodyRatio = 1d - (v1Break.BreakCoverage / 100d);

                // Oak RatioAxisBreak.Position = where body starts as fraction of total axis length.
                // V1 does not carry break position; default to 0.5 (centred body).
                double bodyPosition = 0.5;

                // Worked example: a coverage of 10 gives bodyRatio 1 - 10/100 = 0.9, placed at
                // position 0.5. Coverage is not clamped here, so a value above 100 would give a
                // negative ratio. Each break gets a freshly created unique key.
                breakSettingBuilder.Add(new RatioAxisBreak(
                    AxisBreakKey.CreateUnique(),
                    bodyPosition,
                    bodyRatio));
            }

            // The collected breaks replace the axis break setting as a whole in one call.
            settings = settings.WithAxisBreakSetting(
                new AxisBreakSetting(breakSettingBuilder.ToImmutable()));
        }

        return settings;
    }

    /// <summary>
    /// Merges a v1 axis number format into the existing container field by field. A non-null v1
    /// field becomes a Manual value and a null field keeps the existing one. v1 Suffix feeds the
    /// Oak postfix. For negative display, "parentheses" and "absolute" map to their modes and any
    /// other non-null string means a minus sign. Zero display maps "dash" and "empty", and falls
    /// back to showing zero.
    /// </summary>
    private static NumberFormatSettingsContainer ImportAxisNumberFormat(
        global::Grunt.Interchange.V1.ContentModel.Definitions.AxisNumberFormat nf,
        NumberFormatSettingsContainer existing)
        => new(
            thousandSeparator: nf.ThousandSeparator is not null
                ? ModableValue<Maybe<string>>.Manual(new Maybe<string>(nf.ThousandSeparator))
                : existing.ThousandSeparator,
            decimalSymbol: nf.DecimalSymbol is not null
                ? ModableValue<string>.Manual(nf.DecimalSymbol)
                : existing.DecimalSymbol,
            decimalCount: nf.DecimalCount is { } dc
                ? ModableValue<int>.Manual(dc)
                : existing.DecimalCount,
            magnitude: nf.Magnitude is { } mag
                ? ModableValue<int>.Manual(mag)
                : existing.Magnitude,
            prefix: nf.Prefix is not null ? ModableValue<string>.Manual(nf.Prefix) : existing.Prefix,
            postfix: nf.Suffix is not null ? ModableValue<string>.Manual(nf.Suffix) : existing.Postfix,
            negativeDisplay: nf.NegativeDisplay is not null ? ModableValue<NegativeDisplayMode>.Manual(nf.NegativeDisplay switch { "parentheses" => NegativeDisplayMode.Parentheses, "absolute" => NegativeDisplayMode.Absolute, _ => NegativeDisplayMode.MinusSign }) : existing.NegativeDisplay,
            zeroDisplay: nf.ZeroDisplay is not null ? ModableValue<ZeroDisplayMode>.Manual(nf.ZeroDisplay switch { "dash" => ZeroDisplayMode.Dash, "empty" => ZeroDisplayMode.Empty, _ => ZeroDisplayMode.Zero }) : existing.ZeroDisplay);

    /// <summary>
    /// Returns plotDef unchanged unless the Oak plot is a waterfall flex definition and the v1 plot
    /// is a PlotWaterfall. Otherwise it applies only the waterfall fields that are present.
    /// </summary>
    private static IPlotDefinition ApplyWaterfallProperties(
        global::Grunt.Interchange.V1.ContentModel.Definitions.Plot plot, IPlotDefinition plotDef)
    {
        if (plotDef is not WaterfallFlexPlotDefinition wf) return plotDef;
        if (plot is not global::Grunt.Interchange.V1.ContentModel.Definitions.PlotWaterfall pw) return plotDef;
        // Only the two recognised direction strings change the flow direction; anything else,
        // including null, leaves it as it was.
        if (pw.Direction == "rightToLeft")
            wf = wf.WithChartFlowDirection(ModableValue<ChartFlowDirection>.Manual(ChartFlowDirection.RightToLeft));
        else if (pw.Direction == "leftToRight")
            wf = wf.WithChartFlowDirection(ModableValue<ChartFlowDirection>.Manual(ChartFlowDirection.LeftToRight));
        // The v1 bar width is taken as an absolute size, not a relative one.
        if (pw.BarWidth.HasValue)
            wf = wf.WithWidth(ModableValue<double, SizeSettingMode>.Create(
                pw.BarWidth.Value, SizeSettingMode.Absolute));
        // The border colour arrives as a hex string and is converted with ParseHexColor.
        if (pw.BorderColor is not null)
            wf = wf.WithBorderColor(ParseHexColor(pw.BorderColor));
        if (pw.BorderThickness.HasValue)
            wf = wf.WithBorderThickness(pw.BorderThickness.Value);
        return wf;
    }

    /// <summary>
    /// Resolves index-based waterfall references into key-based Oak sets. With Column direction the
    /// data rows are categories and the columns are series; Row direction swaps them. A reference
    /// whose category or series index cannot be resolved is dropped without error. Each set is
    /// replaced only if at least one reference survives, so an all-invalid list keeps the existing
    /// value.
    /// </summary>
    private static WaterfallFlexPlotDefinition ApplyWaterfallConnectors(
        WaterfallFlexPlotDefinition wf,
        global::Grunt.Interchange.V1.ContentModel.Definitions.PlotWaterfall pw,
        EmbeddedOverridableData data,
        DimensionDirection direction)
    {
        // Determine which dimensions are categories vs series
        var categoryDimensions = direction == DimensionDirection.Column ? data.Rows : data.Columns;
        var seriesDimensions = direction == DimensionDirection.Column ? data.Columns : data.Rows;

        // An out-of-range index yields the default key, which callers treat as "unresolved".
        StructureDimensionKey CategoryKeyAt(int index)
        {
            if (index < 0 || index >= categoryDimensions.Length) return default;
            return ChartStructure.GenerateDeterministicCategoryKey(categoryDimensions[index].Key);
        }

        // An out-of-range index yields the default SeriesKey, whose Id the callers compare with
        // Guid.Empty.
        SeriesKey SeriesKeyAt(int index)
        {
            if (index < 0 || index >= seriesDimensions.Length) return default;
            return ChartStructure.GenerateDeterministicSeriesKey(seriesDimensions[index].Key);
        }

        // DisabledGlue
        if (pw.DisabledGlue is { Count: > 0 })
        {
            var builder = ImmutableHashSet.CreateBuilder<WaterfallSegmentKey>();
            foreach (var disabledRef in pw.DisabledGlue)
            {
                var cat = CategoryKeyAt(disabledRef.CategoryIndex);
                var ser = SeriesKeyAt(disabledRef.SeriesIndex);
                // Both parts must resolve; for example, a series index of 5 with only three series
                // dimensions skips this entry.
                if (cat != default && ser.Id != Guid.Empty)
                    builder.Add(new WaterfallSegmentKey(cat, ser));
            }

            if (builder.Count > 0)
                wf = wf.WithDisabledGlue(builder.ToImmutable())!;
        }

        // ForcedGravity
        if (pw.ForcedGravity is { Count: > 0 })
        {
            var builder = ImmutableHashSet.CreateBuilder<WaterfallSegmentKey>();
            foreach (var forcedRef in pw.ForcedGravity)
            {
                var cat = CategoryKeyAt(forcedRef.CategoryIndex);
                var ser = SeriesKeyAt(forcedRef.SeriesIndex);
                if (cat != default && ser.Id != Guid.Empty)
                    builder.Add(new WaterfallSegmentKey(cat, ser));
            }

            // As with disabled glue, an empty result leaves the plot's forced gravity as it was.
            if (builder.Count > 0)
                wf = wf.WithForcedGravity(builder.ToImmutable())!;
        }

        // Connectors
        if (pw.Connectors is { Count: > 0 })
        {
            var connectorBuilder = ImmutableHashSet.CreateBuilder<WaterfallConnectorDefinition>();
            foreach (var conn in pw.Connectors)
            {
                var leftTarget = conn.LeftTarget;
                var leftCat = CategoryKeyAt(conn.LeftCategoryIndex);
                // The series index is optional for connectors. Without it the series key stays
                // default, which only matters for a Segment target.
                var leftSer = conn.LeftSeriesIndex.HasValue ? SeriesKeyAt(conn.LeftSeriesIndex.Value) : default;
                IWaterfallInteractionTarget? leftInteraction = ImportConnectorTarget(leftTarget, leftCat, leftSer);

                var rightTarget = conn.RightTarget;
                var rightCat = CategoryKeyAt(conn.RightCategoryIndex);
                var rightSer = conn.RightSeriesIndex.HasValue ? SeriesKeyAt(conn.RightSeriesIndex.Value) : default;
                IWaterfallInteractionTarget? rightInteraction = ImportConnectorTarget(rightTarget, rightCat, rightSer);

                // A connector is kept only when both ends resolve to a target. One unresolvable
                // end drops the whole connector.
                if (leftInteraction != null && rightInteraction != null)
                {
                    // The raw v1 category indexes are passed along with the resolved targets.
                    connectorBuilder.Add(WaterfallConnectorDefinition.Create(
                        leftInteraction, conn.LeftCategoryIndex,
                        rightInteraction, conn.RightCategoryIndex));
                }
            }

            if (connectorBuilder.Count > 0)
                wf = wf.WithCustomConnectors(connectorBuilder.ToImmutable())!;
        }

        return wf;
    }

    /// <summary>
    /// Convenience overload that wraps the chart's embedded data in a PipelineData and delegates.
    /// </summary>
    private static IPlotDefinition ApplyRadarStartAngle(
        RadarPlotDefinition radar,
        double startAngleDegrees,
        ChartStructure structure,
        EmbeddedOverridableData data)
        => ApplyRadarStartAngle(radar, startAngleDegrees, structure, new PipelineData(data));

    /// <summary>
    /// The angle is stored as whole rotation steps, which depend on how many categories are visible
    /// in a snapshot of the structure over the data.
    /// </summary>
    private static IPlotDefinition ApplyRadarStartAngle(
        RadarPlotDefinition radar,
        double startAngleDegrees,
        ChartStructure structure,
        PipelineData pipelineData)
    {
        int categoryCount = ChartStructure.Snapshot.CreateSnapshot(structure, pipelineData)
            .Categories.VisibleCategories().Count();
        // With fewer than three visible categories the radar definition is returned unchanged.
        if (categoryCount < 3) return radar;
        // RadarRotationSteps.NearestStep converts the angle in degrees into a number of steps for
        // this category count.
        int steps = RadarRotationSteps.NearestStep(startAngleDegrees, categoryCount);
        return radar.WithStartAngleSteps(steps);
    }

    /// <summary>
    /// Recomputes the radar start angle after external data is available, so the visible category
    /// count reflects both the external data and the chart's data. Non-radar charts and charts
    /// without a v1 start angle are returned unchanged.
    /// </summary>
    private static ChartObject ReapplyRadarStartAngleWithResolvedData(
        ChartObject chartObject,
        global::Grunt.Interchange.V1.ContentModel.Definitions.Chart chartDef,
        EmbeddedData externalData)
    {
        if (chartObject.Structure.PlotDefinition is not RadarPlotDefinition radar) return chartObject;
        // Only the first PlotRadar in the v1 plot list supplies the angle.
        double? startAngle = chartDef.Plots?.OfType<global::Grunt.Interchange.V1.ContentModel.Definitions.PlotRadar>().FirstOrDefault()?.StartAngle;
        if (startAngle is null) return chartObject;
        // The external data is combined with the chart's own data before the snapshot is taken.
        var pipelineData = new PipelineData(new CompositeData2(externalData, chartObject.Data));
        var plotDef = ApplyRadarStartAngle(radar, startAngle.Value, chartObject.Structure, pipelineData);
        return chartObject.WithStructure(chartObject.Structure.WithPlotDefinition(plotDef));
    }

    /// <summary>
    /// Maps a v1 connector end to an Oak interaction target, returning null when the category is
    /// unresolved. The four stack targets need only the category key. Segment also needs a series
    /// key with a non-empty Id, and any other target value yields null.
    /// </summary>
    private static IWaterfallInteractionTarget? ImportConnectorTarget(
        global::Grunt.Interchange.V1.ContentModel.Definitions.WaterfallConnectorTarget target,
        StructureDimensionKey categoryKey,
        SeriesKey seriesKey)
    {
        if (categoryKey == default) return null;
        return target switch
        {
            global::Grunt.Interchange.V1.ContentModel.Definitions.WaterfallConnectorTarget.StackBase =>
                new WaterfallAtStackBase(categoryKey),
            global::Grunt.Interchange.V1.ContentModel.Definitions.WaterfallConnectorTarget.StackTop =>
                new WaterfallAtStackTop(categoryKey),
            global::Grunt.Interchange.V1.ContentModel.Definitions.WaterfallConnectorTarget.StackBottom =>
                new WaterfallAtStackBottom(categoryKey),
            global::Grunt.Interchange.V1.ContentModel.Definitions.WaterfallConnectorTarget.StackNet =>
                new WaterfallAtStackNet(categoryKey),
            global::Grunt.Interchange.V1.ContentModel.Definitions.WaterfallConnectorTarget.Segment when seriesKey.Id != Guid.Empty =>
                new WaterfallAtSegment(new WaterfallSegmentKey(categoryKey, seriesKey)),
            _ => null
        };
    }
    /// <summary>
    /// Builds Oak series definitions from an explicit v1 series list. Each item points by
    /// RecordIndex into seriesDimensions, and items with an out-of-range index are skipped. The
    /// series list is replaced only when at least one item resolves.
    /// </summary>
    private static ChartStructure ConvertChartSeriesDefinitions(
        ChartStructure structure,
        global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDefinitionExplicit explicitSeries,
        ImmutableArray<DataDimensionDefinition> seriesDimensions,
        IPlotDefinition plotDef)
    {
        // V1 convention: AxisKey "primary" = index 0, "secondary" = index 1.
        var secondaryAxisKey = plotDef.ValueAxisSettings.Length > 1
            ? plotDef.ValueAxisSettings[1].Key
            : ValueAxisKey.Empty;
        // When the plot has no value axes both keys are Empty, and every series gets
        // ValueAxisKey.Empty.
        var primaryAxisKey = plotDef.ValueAxisSettings.Length > 0
            ? plotDef.ValueAxisSettings[0].Key
            : ValueAxisKey.Empty;

        var seriesBuilder = ImmutableArray.CreateBuilder<ChartSeriesDefinition>(explicitSeries.Items.Count);
        foreach (var item in explicitSeries.Items)
        {
            // item.RecordIndex points into the series dimensions of the source data
            DataDimensionKey? dimensionKey = null;
            if (item.RecordIndex >= 0 && item.RecordIndex < seriesDimensions.Length)
                dimensionKey = seriesDimensions[item.RecordIndex].Key;

            if (!dimensionKey.HasValue) continue;

            SeriesKey oakSeriesKey = ChartStructure.GenerateDeterministicSeriesKey(dimensionKey.Value);

            // Example: AxisKey "secondary" on a plot with a single value axis falls back to the
            // primary axis key.
            var valueAxisKey = item.AxisKey == "secondary" && secondaryAxisKey != ValueAxisKey.Empty
                ? secondaryAxisKey
                : primaryAxisKey;

            // Only a single-colour v1 setting is parsed, via ParseHexColorPointer. Any other
            // colour kind or null leaves the colour automatic.
            ModableValue<IColorPointer> color;
            if (item.Color is global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesColorSingle colorSingle)
                color = ModableValue<IColorPointer>.Manual(ParseHexColorPointer(colorSingle.Color));
            else
                color = ModableValue<IColorPointer>.Automatic();

            // Settings are chosen in a fixed order: line first, then an exploded pie slice, then
            // the default. An exploded item that also qualifies as a line gets only the line
            // settings.
            IPlotSeriesSettings plotSeriesSettings;
            // PlotType "line": explicit per-item separator for combo charts.
            // SeriesType.Line + combo plot type: natural combo separator — V1 spec says
            // "If plot is not a combo plot then series type is ignored", implying combo
            // plots use SeriesType to disambiguate bar items from line items.
            if (item.PlotType == "line" ||
                (item.SeriesType == global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Line &&
                 plotDef is StackedBarWithLinePlotDefinition or ClusteredBarWithLinePlotDefinition))
            {
                plotSeriesSettings = CombineAsLinePlotSeriesSettings.Create();
            }
            else if (item.Exploded == true)
            {
                plotSeriesSettings = PiePlotSeriesSettings.Create(true);
            }
            else
            {
                plotSeriesSettings = PlotSeriesSettings.Default;
            }

            // The series name is left automatic, and visibility is copied from the v1 item.
            var seriesDef = new ChartSeriesDefinition(
                oakSeriesKey,
                valueAxisKey,
                ModableValue<Text>.Automatic(),
                dimensionKey.Value,
                item.Visible,
                color,
                plotSeriesSettings);

            seriesBuilder.Add(seriesDef);
        }

        // When no item resolves, the structure's existing series are left untouched rather than
        // cleared.
        if (seriesBuilder.Count > 0)
            structure = structure.WithSeries(seriesBuilder.ToImmutable());

        return structure;
    }

    /// <summary>
    /// Makes the v1 explicit category list authoritative: listed records become categories in list
    /// order, and every other category dimension is excluded. Example: with four rows in Column
    /// direction and items at indexes 2 and 0, categories are created for rows 2 and 0 in that
    /// order, and rows 1 and 3 are excluded. Out-of-range indexes are ignored.
    /// </summary>
    private static ChartStructure ApplyExplicitCategories(
        ChartStructure structure,
        global::Grunt.Interchange.V1.ContentModel.Definitions.CategoryDefinitionExplicit explicitCategories,
        EmbeddedOverridableData data,
        DimensionDirection direction)
    {
        // In v1, "Rows" are the category groups for column direction; "Columns" are the category groups for row direction.
        var categoryDimensions = direction == DimensionDirection.Column ? data.Rows : data.Columns;

        // Build custom categories for explicitly listed items
        var includedKeys = new HashSet<DataDimensionKey>();
        var explicitBuilder = ImmutableArray.CreateBuilder<ChartCategoryDefinition>();
        foreach (var item in explicitCategories.Items)
        {
            if (item.RecordIndex >= 0 && item.RecordIndex < categoryDimensions.Length)
            {
                var dimKey = categoryDimensions[item.RecordIndex].Key;
                var structKey = ChartStructure.GenerateDeterministicCategoryKey(dimKey);
                includedKeys.Add(dimKey);
                explicitBuilder.Add(new ChartCategoryDefinition(structKey, dimKey, default));
            }
        }

        // Build exclusion set: anything explicit didn't include
        var exclusionBuilder = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();

        // Exclude any dimension not listed in explicit (implies visible=false)
        for (int i = 0; i < categoryDimensions.Length; i++)
        {
            var dimKey = categoryDimensions[i].Key;
            if (!includedKeys.Contains(dimKey))
            {
                var structKey = ChartStructure.GenerateDeterministicCategoryKey(dimKey);
                exclusionBuilder.Add(structKey);
            }
        }

        // The third constructor argument is left as default for each category.
        var categoryStructure = ChartCategoryStructure.Create(explicitBuilder.ToImmutable())
            .WithExcludeCategories(exclusionBuilder.ToImmutable());
        // Unlike the series conversion, the categories are always replaced. If no item resolves,
        // the category list is empty and every dimension is excluded.
        structure = structure.WithCategories(categoryStructure);
        return structure;
    }
}
