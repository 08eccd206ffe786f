using Dratanor.Data.Infrastructure;
using Dratanor.Logging;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Theming;
using Grunt.Interchange.V1.ContentModel;
using System.Collections.Immutable;

using ContentPlotStandard = global::Grunt.Interchange.V1.ContentModel.Definitions.PlotStandard;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
{
    /// <summary>
    /// Converts a <see cref="Grunt.Interchange.V1.ContentModel.Definitions.PlotStandard"/>
    /// into an Oak <see cref="IPlotDefinition"/> by dispatching on the default series type,
    /// the group mode of the first series group and the primary orientation.
    /// </summary>
    private static IPlotDefinition ConvertStandardPlot(
        ContentPlotStandard std,
        IColorSchemePointer color,
        UniqueKeyGenerator<ValueAxisKey> axisKeys,
        UniqueKeyGenerator<ModifierAuxiliaryKey> auxKeys)
    {
        // Only the Horizontal value selects horizontal factories. Any other orientation, including
        // an unset one, produces the vertical variant.
        var isHorizontal = std.PrimaryOrientation == global::Grunt.Interchange.V1.ContentModel.Definitions.PrimaryOrientation.Horizontal;
        // Only the first group's mode is used. It is null when Groups is null or empty, which the
        // switches below treat as "no grouping".
        var groupMode    = std.Groups?.FirstOrDefault()?.Mode;

        // Shared detection state for both the guard and the normalization logic below
        var defaultType    = std.DefaultSeriesType;
        // Both flags stay false when Series is not the explicit form. The mixed-chart check then
        // depends on the default type alone and can never match.
        bool hasBarPerSeries  = false;
        bool hasLinePerSeries = false;
        if (std.Series is global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDefinitionExplicit ctSeries)
        {
            // Only an explicit Line type counts here. An untyped series does not inherit a Line
            // default, unlike the Bar check below, because a Line default is handled by its own
            // branch further down.
            hasLinePerSeries = ctSeries.Items.Any(s =>
                s.SeriesType == global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Line);
            // A series without its own type inherits the default series type.
            hasBarPerSeries  = ctSeries.Items.Any(s =>
                s.SeriesType == global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Bar ||
                (s.SeriesType is null
                 && defaultType == global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Bar));
        }

        // Bars mixed with explicit line series become a bar-with-line chart.
        if ((defaultType == global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Bar && hasLinePerSeries)
            || (hasBarPerSeries && hasLinePerSeries))
        {
            // Only Stacked and Stacked100 give the stacked combination. Clustered, any other mode
            // and a null mode (no groups at all) all give the clustered bar-with-line chart.
            return groupMode switch
            {
                global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Stacked or global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Stacked100
                    => isHorizontal
                        ? StackedBarWithLinePlotDefinition.CreateHorizontal(color, axisKeys)
                        : StackedBarWithLinePlotDefinition.CreateVertical(color, axisKeys),
                _
                    => isHorizontal
                        ? ClusteredBarWithLinePlotDefinition.CreateHorizontal(color, axisKeys)
                        : ClusteredBarWithLinePlotDefinition.CreateVertical(color, axisKeys),
            };
        }

        // The dedicated Connector, Line and Area arms are checked before the group mode. A Line or
        // Connector default therefore ignores grouping entirely. Any other default, including Bar
        // or null, reaches the group-mode arms.
        return std.DefaultSeriesType switch
        {
            global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Connector =>
                isHorizontal
                    ? DumbbellPlotDefinition.CreateHorizontal(color, axisKeys)
                    : DumbbellPlotDefinition.CreateVertical(color, axisKeys),

            global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Line =>
                isHorizontal
                    ? LinePlotDefinition.CreateHorizontal(color, axisKeys)
                    : LinePlotDefinition.CreateVertical(color, axisKeys),

            global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Area =>
                groupMode == global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Stacked100
                    ? (isHorizontal
                        ? Stacked100AreaPlotDefinition.CreateHorizontal(color, axisKeys)
                        : Stacked100AreaPlotDefinition.CreateVertical(color, axisKeys))
                    : (isHorizontal
                        ? StackedAreaPlotDefinition.CreateHorizontal(color, axisKeys)
                        : StackedAreaPlotDefinition.CreateVertical(color, axisKeys)),

            _ when groupMode is not null => groupMode switch
            {
                global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Stacked
                    => isHorizontal
                        ? StackedBarWithLinePlotDefinition.CreateHorizontal(color, axisKeys)
                        : StackedBarWithLinePlotDefinition.CreateVertical(color, axisKeys),
                global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Clustered
                    => isHorizontal
                        ? ClusteredBarWithLinePlotDefinition.CreateHorizontal(color, axisKeys)
                        : ClusteredBarWithLinePlotDefinition.CreateVertical(color, axisKeys),
                global::Grunt.Interchange.V1.ContentModel.Definitions.GroupMode.Stacked100
                    => isHorizontal
                        ? Stacked100ColumnPlotDefinition.CreateDefault(color, axisKeys)
                        : Stacked100BarPlotDefinition.CreateDefault(color, axisKeys),
                _
                    => isHorizontal
                        ? StackedBarWithLinePlotDefinition.CreateHorizontal(color, axisKeys)
                        : StackedBarWithLinePlotDefinition.CreateVertical(color, axisKeys),
            },

            _ =>
                isHorizontal
                    ? StackedBarWithLinePlotDefinition.CreateHorizontal(color, axisKeys)
                    : StackedBarWithLinePlotDefinition.CreateVertical(color, axisKeys),
        };
    }
  
    /// <summary>
    /// Applies data label settings from a content model <see cref="Grunt.Interchange.V1.ContentModel.Definitions.DataLabels"/>
    /// to a plot definition.
    /// </summary>
    /// <remarks>
    /// Handles three categories of settings:
    /// <list type="number">
    ///   <item><see cref="Grunt.Interchange.V1.ContentModel.Definitions.DataLabels.SegmentLabels"/> /
    ///   <see cref="Grunt.Interchange.V1.ContentModel.Definitions.DataLabels.TotalLabels"/>: named
    ///   label placements (<c>none / inside / outside / seriesOutside</c>).</item>
    ///   <item><see cref="Grunt.Interchange.V1.ContentModel.Definitions.DataLabels.InsideLabelContent"/>:
    ///   content string mapped to an <see cref="ILabelCalculation"/> for the series labels.</item>
    ///   <item><see cref="Grunt.Interchange.V1.ContentModel.Definitions.DataLabels.OutsideLabelContent"/>:
    ///   external label placement and calculation pushed into the <see cref="StaticPlotStyle"/>.</item>
    /// </list>
    /// Sub-plots that do not implement <see cref="ILabelPlotDefinition"/> or
    /// <see cref="ITotalLabelPlotDefinition"/> skip those settings silently.
    /// </remarks>
    private static IPlotDefinition ApplyDataLabels(global::Grunt.Interchange.V1.ContentModel.Definitions.Plot plot, IPlotDefinition plotDef)
    {
        var cdlAnnotation = plot.DataLabels;

        // With no data label settings the plot definition is returned untouched.
        if (cdlAnnotation is null)
            return plotDef;

        // Label placement (ILabelPlotDefinition)
        if (cdlAnnotation.SegmentLabels is not null
            && plotDef is ILabelPlotDefinition labelPlotDef)
        {
            // An unrecognised placement string yields null, and the plot definition is left
            // unchanged.
            var placement = ImportLabelPlacement(cdlAnnotation.SegmentLabels);
            if (placement is not null)
                plotDef = labelPlotDef.WithLabelPlacement(placement);
        }

        // Total labels apply only to plots implementing ITotalLabelPlotDefinition. Other plots
        // ignore TotalLabels, since no style fallback exists for them.
        if (cdlAnnotation.TotalLabels is not null
            && plotDef is ITotalLabelPlotDefinition totalLabelPlotDef)
        {
            var placement = ImportLabelPlacement(cdlAnnotation.TotalLabels);
            if (placement is not null)
                plotDef = totalLabelPlotDef.WithTotalLabelPlacement(placement);
        }

        // Label calculation / visibility (StaticPlotStyle on IStaticStylePlotDefinition)
        if (plotDef is IStaticStylePlotDefinition staticPlotDef)
        {
            // The style is threaded through each step and written back once at the end. Each Push
            // result must be reassigned to style, or the earlier entries would be lost.
            var style         = staticPlotDef.Style;
            var styleModified = false;

            // Plots that implement ILabelPlotDefinition already received the segment placement
            // above. The placement goes into the style only for the others, so it is never applied
            // twice.
            if (cdlAnnotation.SegmentLabels is not null
                && plotDef is not ILabelPlotDefinition)
            {
                // For plot types that don't implement ILabelPlotDefinition (e.g. Pie, Radar),
                // put the label placement customization into the static style instead.
                var syntheticPlacement = plotDef is RadarPlotDefinition
                    ? ImportRadarLabelPlacement(cdlAnnotation.SegmentLabels!)
                    : ImportLabelPlacement(cdlAnnotation.SegmentLabels!);
                // Null means the placement string was not recognised, so no customization is
                // pushed for it.
                if (syntheticPlacement is not null)
                {
                    // Pie labels are addressed by plot kind and radar labels through the Default
                    // label type. All other plots target the Full label type.
                    IStaticCustomizationTarget syntheticLabelTarget = plotDef switch
                    {
                        PiePlotDefinition    => SeriesLabelsWithPlotKindCustomizationTarget.Pie,
                        RadarPlotDefinition  => new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                        _                    => new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full)
                    };
                    var labelPlacements = style.LabelPlacement.Push(
                        new StaticCustomization<ILabelPlacement>(syntheticLabelTarget, syntheticPlacement));
                    style = style.WithLabelPlacement(labelPlacements);
                    styleModified = true;
                }
            }

            // OutsideLabelContent → external labels are placed outside
            if (cdlAnnotation.OutsideLabelContent is not null)
            {
                // External labels are placed outside whenever OutsideLabelContent is present, even
                // if its string is not a recognised calculation and no calculation is pushed
                // later.
                style = style.WithLabelPlacement(style.LabelPlacement.Push(
                    new StaticCustomization<ILabelPlacement>(
                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.External),
                        LabelPlacementOutside.Instance)));
                styleModified = true;
            }

            // InsideLabelContent → label calculation for the series labels
            if (cdlAnnotation.InsideLabelContent is not null)
            {
                var labelCalculations = ImportLabelCalculation(cdlAnnotation.InsideLabelContent);

                if (labelCalculations is not null)
                {
                    // Radar guard: substitute the radar default label calculation when normalized.
                    if (plotDef is RadarPlotDefinition rImpDef && rImpDef.Normalize
                        && labelCalculations is PercentageLabelCalculation)
                    {
                        // A percentage calculation on a normalized radar is replaced by the
                        // radar's own default for normalized plots. Every other calculation is
                        // kept as imported.
                        labelCalculations = RadarPlotDefinition.DefaultLabelCalculation(rImpDef.Normalize);
                    }

                    // This mirrors the placement targets above, except that non-pie, non-radar
                    // plots address all series labels rather than only the Full type.
                    IStaticCustomizationTarget seriesLabelTarget = plotDef switch
                    {
                        PiePlotDefinition   => SeriesLabelsWithPlotKindCustomizationTarget.Pie,
                        RadarPlotDefinition => new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                        _                   => new AllSeriesLabelCustomizationTarget()
                    };

                    var updatedStyle = style.WithLabelCalculation(style.LabelCalculation.Push(
                        new StaticCustomization<ILabelCalculation>(seriesLabelTarget, labelCalculations)));
                    style = updatedStyle;
                    styleModified = true;
                }
            }

            // OutsideLabelContent → same mapping but targeting external series labels
            if (cdlAnnotation.OutsideLabelContent is not null)
            {
                var labelCalculations = cdlAnnotation.OutsideLabelContent switch
                {
                    string outsideLabelContent => ImportLabelCalculation(outsideLabelContent),
                    null => null
                };

                if (labelCalculations is not null)
                {
                    var updatedStyle = style.WithLabelCalculation(style.LabelCalculation.Push(
                        new StaticCustomization<ILabelCalculation>(
                            new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.External),
                            labelCalculations)));
                    style = updatedStyle;
                    styleModified = true;
                }
            }

            // SegmentLabels = "none" → suppress series labels
            if (cdlAnnotation.SegmentLabels == "none")
            {
                // Exactly "none" hides the Default series labels. Any other non-null value,
                // including an unrecognised placement string, makes them visible.
                var updatedStyle = style.WithVisibility(style.Visibility.Push(
                    new StaticCustomization<bool>(
                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                        false)));
                style = updatedStyle;
                styleModified = true;
            }
            else if (cdlAnnotation.SegmentLabels is not null)
            {
                // SegmentLabels is set → enable series labels visibility
                var updatedStyle = style.WithVisibility(style.Visibility.Push(
                    new StaticCustomization<bool>(
                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                        true)));
                style = updatedStyle;
                styleModified = true;

                // For StackedBar, also enable visibility for stacked-bar
                // automatic segment labels
                if (plotDef is StackedBarWithLinePlotDefinition)
                {
                    // Stacked bar-with-line plots have separate automatic segment labels, which
                    // need their own visibility entry. styleModified is already true at this
                    // point.
                    var stackedBarCustom = new StaticCustomization<bool>(
                        new StackedBarAutomaticSegmentLabelCustomizationTarget(),
                        true);
                    updatedStyle = style.WithVisibility(style.Visibility.Push(stackedBarCustom));
                    style = updatedStyle;
                }
            }

            // Enable series labels visibility when inside label content is specified
            if (cdlAnnotation.InsideLabelContent is not null)
            {
                // This is pushed whenever InsideLabelContent is present, even if its string mapped
                // to no calculation. It targets all series labels, not only the Default type used
                // for SegmentLabels.
                var updatedStyle = style.WithVisibility(style.Visibility.Push(
                    new StaticCustomization<bool>(
                        new AllSeriesLabelCustomizationTarget(),
                        true)));
                style = updatedStyle;
                styleModified = true;
            }

            // Enable series labels visibility when outside label content is specified
            if (cdlAnnotation.OutsideLabelContent is not null)
            {
                // External labels become visible whenever OutsideLabelContent is present,
                // regardless of whether the calculation was recognised.
                var updatedStyle = style.WithVisibility(style.Visibility.Push(
                    new StaticCustomization<bool>(
                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.External),
                        true)));
                style = updatedStyle;
                styleModified = true;
            }

            // WithStyle is called only after at least one push. Otherwise plotDef is returned as
            // it was after the placement steps.
            if (styleModified)
                plotDef = staticPlotDef.WithStyle(style);
        }


        return plotDef;
    }



    /// <summary>
    /// Maps a content model label calculation string to an <see cref="ILabelCalculation"/> instance.
    /// Unrecognised values return <see langword="null"/> (callers skip the corresponding
    /// <see cref="StaticCustomization{T}"/> so no rule is pushed for that label).
    /// </summary>
    private static ILabelCalculation? ImportLabelCalculation(string calc)
        => calc switch
        {
            "percentage"              => PercentageLabelCalculation.Percentage,
            "value"                   => ActualValueLabelCalculation.Instance,
            "seriesName"              => SeriesNameLabelCalculation.Instance,
            "valueAndPercentage"      => ActualValueWithPercentLabelCalculation.Percentage,
            "percentageAndValue"      => PercentWithActualValueLabelCalculation.Percentage,
            "seriesNameAndValue"      => SeriesNameWithActualValueLabelCalculation.Instance,
            "seriesNameAndPercentage" => SeriesNameWithPercentLabelCalculation.Percentage,
            "pointLabel"              => SyntaxStructure.Values.ScatterPointLabelCalculation.Instance,
            _                         => null
        };


    /// <summary>
    /// Maps a content-model label placement string to an <see cref="ILabelPlacement"/> for
    /// radar series (Inside/Outside/Center/None).
    /// </summary>
    private static ILabelPlacement? ImportRadarLabelPlacement(string placement) =>
        placement switch
        {
            "inside"  => LabelPlacementPointInner.Instance,
            "outside" => LabelPlacementPointOuter.Instance,
            "center" => LabelPlacementPointCenter.Instance,
            "none"    => LabelPlacementNone.Instance,
            _         => null
        };

    /// <summary>
    /// Maps a content-model label placement string to an <see cref="ILabelPlacement"/> for
    /// non-radar series.
    /// </summary>
    private static ILabelPlacement? ImportLabelPlacement(string placement)
        => placement switch
        {
            "inside"        => LabelPlacementInside.Center,
            "outside"      => LabelPlacementOutside.Instance,
            "seriesOutside" => LabelPlacementSeriesOutside.Far,
            "none"          => LabelPlacementNone.Instance,
            _               => null
        };

    /// <summary>
    /// Applies per-series label customizations from explicit series items that have
    /// custom labels, resolving each item to the series key of its data dimension.
    /// </summary>
    /// <remarks>
    /// Each item's <c>RecordIndex</c> identifies the target <see cref="DataDimensionDefinition"/>;
    /// the series key is derived from the dimension's key with
    /// <see cref="ChartStructure.GenerateDeterministicSeriesKey(long)"/>. Items whose
    /// <c>RecordIndex</c> is out of range are skipped.
    /// </remarks>
    private static IPlotDefinition ApplyPerSeriesLabels(
        global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDefinitionExplicit explicitSeries,
        ImmutableArray<DataDimensionDefinition> seriesDimensions,
        IPlotDefinition plotDef)
    {
        // Per-series customizations live in the static style, so plots without one are returned
        // unchanged.
        if (plotDef is not IStaticStylePlotDefinition staticPlotDef)
            return plotDef;

        var style = staticPlotDef.Style;
        var anyPerSeriesMutation = false;

        foreach (var item in explicitSeries.Items)
        {
            // Items that customize neither content nor visibility contribute nothing and are
            // skipped before any index checks.
            if (item.LabelContent is null && item.LabelsVisible is null)
                continue;

            // Resolve the target data dimension from the item's RecordIndex.
            // When RecordIndex is out of range, skip.
            if (item.RecordIndex < 0 || item.RecordIndex >= seriesDimensions.Length)
                continue;

            // Derive the series key from the data dimension's key.
            var seriesKey = ChartStructure.GenerateDeterministicSeriesKey(seriesDimensions[item.RecordIndex].Key);

            // Set label calculation for this series
            if (item.LabelContent is not null)
            {
                // An unrecognised content string pushes no calculation, but the item's visibility
                // setting below is still applied.
                var labelCalculations = ImportLabelCalculation(item.LabelContent);

                if (labelCalculations is not null)
                {
                    // The target addresses a single series through its deterministic key. This
                    // keeps the override separate from the plot-wide targets pushed in
                    // ApplyDataLabels.
                    var customTarget = new SeriesLabelCustomizationTarget(seriesKey);
                    style = style.WithLabelCalculation(style.LabelCalculation.Push(
                        new StaticCustomization<ILabelCalculation>(customTarget, labelCalculations)));
                    anyPerSeriesMutation = true;
                }
            }

            // Set visibility for this series
            if (item.LabelsVisible.HasValue)
            {
                // An explicit false is pushed as well as true, so a series can hide its labels
                // even when plot-wide visibility was enabled.
                var visibility = item.LabelsVisible.Value;
                var customTarget = new SeriesLabelCustomizationTarget(seriesKey);
                style = style.WithVisibility(style.Visibility.Push(
                    new StaticCustomization<bool>(customTarget, visibility)));
                anyPerSeriesMutation = true;
            }
        }

        // The original definition is returned when no item produced a customization, for example
        // when every RecordIndex was out of range.
        return anyPerSeriesMutation
            ? staticPlotDef.WithStyle(style)
            : plotDef;
    }
}
