/*
 * Builds the default static styles for dumbbell, line, Mekko, Mekko 100%, pie and radar plots, and
 * layers user preferences over a plot's style. Each style method reads the definition's style and
 * appends targeted customizations to one property list at a time, such as label placement,
 * visibility, markers, borders, label calculation and number format. It writes each list back with
 * the matching With method and returns a new definition through WithStyle.
 * ApplyMekko100DefaultStyle runs the plain Mekko defaults first. The ApplyPreferences overloads
 * read the shared _preferences field, while the radar methods take preferences as an argument that
 * may be null.
 */
using System.Linq;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Chart;

public sealed partial class PlotDefinitionFactory : IPlotDefinitionFactory
{
    /// <summary>
    /// Dumbbell plots get outside labels and visible default, total, category and auxiliary labels.
    /// Every series gets 6-point circle markers, and the shared border step runs last.
    /// </summary>
    IStaticStylePlotDefinition ApplyDumbbellDefaultStyle(IStaticStylePlotDefinition plotDefinition)
    {
        var style = plotDefinition.Style;

        // Each Pipe passes the extended list to the With method of the style as it stands at that
        // point. Assigning the result back to style is what carries a change into the next step;
        // dropping that assignment would lose it.
        style = style.LabelPlacement
            .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.Dumbbell, LabelPlacementOutside.Instance))
            .Push(new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), LabelPlacementSeriesOutside.Near))
            .Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
            .Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
            .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))
            .Pipe(style.WithLabelPlacement);

        style = style.Visibility
            .Push(StaticCustomization.Create<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), true))
            .Push(new StaticCustomization<bool>(new AllTotalLabelsCustomizationTarget(), true))
            .Push(new StaticCustomization<bool>(new AllCategoryLabelCustomizationTarget(), true))
            .Push(new StaticCustomization<bool>(new AllAuxiliaryLabelCustomizationTarget(), true))
            .Pipe(style.WithVisibility);

        style = style.MarkerKind
            .Push(new StaticCustomization<MarkerKind>(new AllSeriesMarkerCustomizationTarget(), MarkerKind.Circle))
            .Pipe(style.WithMarkerKind);

        style = style.MarkerSize
            .Push(new StaticCustomization<double>(new AllSeriesMarkerCustomizationTarget(), 6))
            .Pipe(style.WithMarkerSize);

        style = AppendBorderStyle(style);

        return plotDefinition.WithStyle(style);
    }

    /// <summary>
    /// Line plots hide default series labels and show full series labels only when the preferences
    /// allow them. The value axis thickness comes from preferences rather than a constant.
    /// </summary>
    IStaticStylePlotDefinition ApplyLineDefaultStyle(IStaticStylePlotDefinition plotDefinition)
    {
        var style = plotDefinition.Style;

        style = style.LineThickness
            .Push(StaticCustomization.Create<double>(new AllValueAxisCustomizationTarget(), _preferences.ValueAxisThickness))
            .Pipe(style.WithLineThickness);

        // The visibility list is held in a local instead of being piped at once, so the optional
        // full-label entry can be appended before the list is written back.
        var visibility = style.Visibility
            .Push(StaticCustomization.Create<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), false))
            .Push(new StaticCustomization<bool>(new AllValueAxisLabelCustomizationTarget(), true))
            .Push(new StaticCustomization<bool>(new AllCategoryLabelCustomizationTarget(), true))
            .Push(new StaticCustomization<bool>(new AllAuxiliaryLabelCustomizationTarget(), true));

        // When AllowSeriesLabels is false nothing is pushed for full series labels here, so their
        // visibility is left to whatever the list already held.
        if (_preferences.AllowSeriesLabels)
        {
            visibility = visibility.Push(StaticCustomization.Create<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), true));
        }

        style = visibility
            .Pipe(style.WithVisibility);

        // Default labels sit at the outer side of each point, and full labels sit at the far end
        // of the series.
        style = style.LabelPlacement
            .Push(StaticCustomization.Create<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), LabelPlacementPointOuter.Instance))
            .Push(StaticCustomization.Create<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), LabelPlacementSeriesOutside.Far))
            .Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
            .Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
            .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))
            .Pipe(style.WithLabelPlacement);

        return plotDefinition.WithStyle(style);
    }

    /// <summary>
    /// Mekko 100% is the Mekko style plus percentage series labels and a percent-formatted value
    /// axis.
    /// </summary>
    IStaticStylePlotDefinition ApplyMekko100DefaultStyle(IStaticStylePlotDefinition plotDefinition)
    {
        // This runs first, so the percentage entries below are appended after the Mekko defaults;
        // style is then reread from the returned definition.
        plotDefinition = ApplyMekkoDefaultStyle(plotDefinition);

        var style = plotDefinition.Style;

        style = style.LabelCalculation
            .Push(new StaticCustomization<ILabelCalculation>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), PercentageLabelCalculation.Percentage))
            .Pipe(style.WithLabelCalculation);

        // Only value axes get the percent format; series labels get percentages through the label
        // calculation above.
        style = style.NumberFormat
            .Push(new StaticCustomization<INumberFormatValue>(new AllValueAxisCustomizationTarget(), new ActualNumberFormatValue(CompositeNumberFormat.Percent)))
            .Pipe(style.WithNumberFormat);

        return plotDefinition.WithStyle(style);
    }

    /// <summary>
    /// Mekko labels are centred inside segments, while line and total labels sit outside. Value
    /// axis labels are hidden, and Mekko series get a white 0.75-thick border before the shared
    /// border step.
    /// </summary>
    IStaticStylePlotDefinition ApplyMekkoDefaultStyle(IStaticStylePlotDefinition plotDefinition)
    {
        var style = plotDefinition.Style;

        style = style.LabelPlacement
            .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.Mekko, LabelPlacementInside.Center))
            .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.Line, LabelPlacementOutside.Instance))
            .Push(new StaticCustomization<ILabelPlacement>(new AllTotalLabelsCustomizationTarget(), LabelPlacementOutside.Instance))
            .Push(StaticCustomization.Create<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), LabelPlacementSeriesOutside.Near))
            .Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
            .Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
            .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))
            .Pipe(style.WithLabelPlacement);

        style = style.Visibility
            .Push(new StaticCustomization<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), true))
            .Push(new StaticCustomization<bool>(new AllTotalLabelsCustomizationTarget(), true))
            .Push(new StaticCustomization<bool>(new AllValueAxisLabelCustomizationTarget(), false))
            .Push(new StaticCustomization<bool>(new AllCategoryLabelCustomizationTarget(), true))
            .Push(new StaticCustomization<bool>(new AllAuxiliaryLabelCustomizationTarget(), true))
            .Pipe(style.WithVisibility);

        style = style.BorderColor
            .Push(new StaticCustomization<IColorPointer>(SeriesWithPlotKindCustomizationTarget.Mekko, ColorPointer.FromRgb(0xff, 0xff, 0xff)))
            .Pipe(style.WithBorderColor);

        style = style.BorderThickness
            .Push(new StaticCustomization<double>(SeriesWithPlotKindCustomizationTarget.Mekko, 0.75))
            .Pipe(style.WithBorderThickness);

        style = AppendBorderStyle(style);

        return plotDefinition.WithStyle(style);
    }

    /// <summary>
    /// Pie labels are centred inside slices and show percentages. External labels sit outside and
    /// show the series name, and the automatic donut title is hidden.
    /// </summary>
    IStaticStylePlotDefinition ApplyPieDefaultStyle(IStaticStylePlotDefinition plotDefinition)
    {
        var style = plotDefinition.Style;

        style = style.LabelPlacement
            .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.Pie, LabelPlacementInside.Center))
            .Push(new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.External), LabelPlacementOutside.Instance))
            .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))
            .Push(new StaticCustomization<ILabelPlacement>(new AllChartTitleLabelCustomizationTarget(), LabelPlacementInside.Center))
            .Pipe(style.WithLabelPlacement);

        style = style.Visibility
            .Push(new StaticCustomization<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), true))
            .Push(new StaticCustomization<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.External), true))
            .Push(new StaticCustomization<bool>(new AllAuxiliaryLabelCustomizationTarget(), true))
            .Push(new StaticCustomization<bool>(new AutomaticDonutChartTitleCustomizationTarget(), false))
            .Pipe(style.WithVisibility);

        style = style.LabelCalculation
            .Push(new StaticCustomization<ILabelCalculation>(SeriesLabelsWithPlotKindCustomizationTarget.Pie, PercentageLabelCalculation.Percentage))
            .Push(new StaticCustomization<ILabelCalculation>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.External), SeriesNameLabelCalculation.Instance))
            .Pipe(style.WithLabelCalculation);

        style = AppendBorderStyle(style);

        return plotDefinition.WithStyle(style);
    }

    /// <summary>
    /// Layers the optional preferences over a style already seeded with defaults. A preference
    /// without a value leaves the style untouched.
    /// </summary>
    IStaticStylePlotDefinition ApplyPreferences(IStaticStylePlotDefinition plotDefinition)
    {
        var style = plotDefinition.Style;

        if (_preferences.ValueAxisVisibility.HasValue)
        {
            style = style.Visibility
                .Push(new StaticCustomization<bool>(new AllValueAxisLabelCustomizationTarget(), _preferences.ValueAxisVisibility.Value))
                .Pipe(style.WithVisibility);
        }

        // The check scans every visibility entry, so a true entry for all value axis labels from
        // the defaults satisfies it even when the preference above pushed false afterwards.
        if (style.Visibility.Customizations.Any(x => x.Target is AllValueAxisLabelCustomizationTarget && x.Value == true))
        {
            if (_preferences.ValueAxisTitleVisibility.HasValue)
            {
                // Targets the title of the first value axis only; First throws if
                // ValueAxisSettings is empty.
                style = style.Visibility
                    .Push(new StaticCustomization<bool>(new ValueAxisTitleLabelCustomizationTarget(plotDefinition.ValueAxisSettings.First().Key), _preferences.ValueAxisTitleVisibility.Value))
                    .Pipe(style.WithVisibility);
            }
        }

        // Only full series labels are affected here; default series labels keep their plot-kind
        // setting.
        if (_preferences.SeriesLabelsVisibility.HasValue)
        {
            style = style.Visibility
                .Push(new StaticCustomization<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), _preferences.SeriesLabelsVisibility.Value))
                .Pipe(style.WithVisibility);
        }

        return plotDefinition.WithStyle(style);
    }

    /// <summary>
    /// When the chart area is not fixed, value axes may overflow it; with a fixed area the settings
    /// come back unchanged.
    /// </summary>
    ValueAxisSettings ApplyPreferences(ValueAxisSettings input)
    {
        if (!_preferences.FixedChartArea)
        {
            return input.WithAllowOverflow(true);
        }

        return input;
    }

    /// <summary>
    /// The radar's web, its rings and spokes, seeded from the gridline and axis preferences.
    /// </summary>
    static IStaticStylePlotDefinition ApplyRadarDefaultStyle(IStaticStylePlotDefinition plotDefinition, IPlotPreferenceConfiguration? preferences)
        => plotDefinition.WithStyle(SeedRadarWebStyle(plotDefinition.Style, preferences));

    /// <summary>
    /// Works without preferences: a null argument gives both thicknesses their 0.75 fallback.
    /// </summary>
    static StaticPlotStyle SeedRadarWebStyle(StaticPlotStyle style, IPlotPreferenceConfiguration? preferences)
    {
        // Example: GridlineVisibility true with a GridlineThickness of 1.5 gives 1.5, false gives
        // 0.0, and a null preferences object gives 0.75. The true arm can read preferences because
        // a non-null result implies preferences is not null.
        var majorGridlineThickness = preferences?.GridlineVisibility switch
        {
            true => preferences.GridlineThickness,
            false => 0.0,
            null => 0.75,
        };

        // Falls back to 0.75 when preferences is null.
        var majorTickThickness = preferences?.CategoryAxisThickness ?? 0.75;

        // Both thicknesses go to RadarWebStyle.Seed with the incoming style, and its result
        // becomes the style that ApplyRadarDefaultStyle sets on the definition.
        return RadarWebStyle.Seed(style, majorGridlineThickness, majorTickThickness);
    }
}
