/*
 * Builds the default styling for several chart kinds. Each Apply method takes the definition's
 * current style, pushes static customizations (a target paired with a value) onto its
 * line-thickness, label-placement, visibility, label-calculation, font-size or fill-color stacks,
 * and returns the definition rebuilt through WithStyle. Each step reassigns plotStyle to the style
 * returned by the matching With method, so later steps read the stacks produced by earlier ones.
 * The shared _preferences field supplies thicknesses, font size and fills. ConfigureCategoryAxis
 * swaps in automatic category-axis settings and then applies the category gap, and ConvertPosition
 * remaps an edge position according to the chart direction.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Chart;

partial class PlotDefinitionFactory
{
  /// <summary>
  /// Scatter defaults: the preferred value-axis thickness on all value axes, an outer far title
  /// placement only for value axes at the top, then placement, visibility and label calculation for
  /// scatter-point, value-axis and auxiliary labels.
  /// </summary>
  private IStaticStylePlotDefinition ApplyScatterDefaultStyle(IStaticStylePlotDefinition plotDefinition)
  {
    var plotStyle = plotDefinition.Style;

    // Pipe hands the pushed stack to WithLineThickness, and the resulting style replaces plotStyle
    // so that the next step builds on it rather than on the definition's original style.
    plotStyle = plotStyle.LineThickness
      .Push(StaticCustomization.Create<double>(
        new AllValueAxisCustomizationTarget(), _preferences.ValueAxisThickness))
      .Pipe(plotStyle.WithLineThickness);

    // One title-placement customization is made per value axis whose Position is Top, keyed by
    // that axis and pushed in the order ValueAxisSettings enumerates. For example, with axis A at
    // Top and axis B at Left, only A's title gets AxisTitleLabelPlacementFar.Outer. With no top
    // axis, Aggregate returns the seed stack unchanged.
    plotStyle = plotDefinition.ValueAxisSettings
      .Where(x => x.Position == Dratanor.Elements.Primitives.Position.Top)
      .Select(x => x.Key).Select(x => StaticCustomization.Create<ILabelPlacement>(
        new ValueAxisTitleLabelCustomizationTarget(x), AxisTitleLabelPlacementFar.Outer))
      .Aggregate(plotStyle.LabelPlacement,
        (stack, customization) => stack.Push(customization))
      .Pipe(plotStyle.WithLabelPlacement);

    // Placement for scatter-point labels, every value-axis label and every auxiliary label, pushed
    // in this order onto the stack produced by the title step above.
    plotStyle = plotStyle.LabelPlacement
      .Push(new StaticCustomization<ILabelPlacement>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.ScatterPoint),
        LabelPlacementSeriesAutomatic.Instance))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllValueAxisLabelCustomizationTarget(),
        AxisLabelPlacementOutside.All))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllAuxiliaryLabelCustomizationTarget(),
        AuxiliaryLabelPlacementDefault.Instance))
      .Pipe(plotStyle.WithLabelPlacement);

    // All value-axis titles are made visible, including those on non-top axes that received no
    // title placement above.
    plotStyle = plotStyle.Visibility
      .Push(new StaticCustomization<bool>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.ScatterPoint), true))
      .Push(new StaticCustomization<bool>(
        new AllValueAxisTitleLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllValueAxisLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllAuxiliaryLabelCustomizationTarget(), true))
      .Pipe(plotStyle.WithVisibility);

    // The text of scatter-point labels is computed by ScatterPointLabelCalculation.
    plotStyle = plotStyle.LabelCalculation
      .Push(new StaticCustomization<ILabelCalculation>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.ScatterPoint),
        ScatterPointLabelCalculation.Instance))
      .Pipe(plotStyle.WithLabelCalculation);

    return plotDefinition.WithStyle(plotStyle);
  }

  /// <summary>
  /// 100% stacked defaults: per-axis thickness and label visibility, centred segment labels shown
  /// as percentages, full labels outside on a side that depends on the chart direction, hidden
  /// totals, and the shared border style.
  /// </summary>
  private IStaticStylePlotDefinition ApplyStacked100DefaultStyle(IStaticStylePlotDefinition plotDefinition)
  {
    var plotStyle = plotDefinition.Style;
    // The preferred value-axis thickness is read once and reused for every axis key below.
    var thickness = _preferences.ValueAxisThickness;

    // Full series labels go Near for a vertical chart and Far for any other direction.
    var plotSegmentLabels_placement_outside = plotDefinition.ChartDirection is ChartDirection.Vertical
      ? LabelPlacementSeriesOutside.Near
      : LabelPlacementSeriesOutside.Far;

    // Unlike the scatter and stacked-bar-with-line defaults, this pushes one thickness
    // customization per value-axis key rather than a single all-axes target. If there are no
    // value-axis settings, the stack stays as it was.
    plotStyle = plotDefinition.ValueAxisSettings
      .Select(x => x.Key).Select(x => StaticCustomization.Create<double>(
        new SingleValueAxisCustomizationTarget(x), thickness))
      .Aggregate(plotStyle.LineThickness, (stack, customization) => stack.Push(customization))
      .Pipe(plotStyle.WithLineThickness);

    // Value-axis labels are made visible per axis key here, and again for all value axes in the
    // visibility block below.
    plotStyle = plotDefinition.ValueAxisSettings
      .Select(x => x.Key).Select(x => new StaticCustomization<bool>(
        new ValueAxisLabelCustomizationTarget(x), true))
      .Aggregate(plotStyle.Visibility, (stack, customization) => stack.Push(customization))
      .Pipe(plotStyle.WithVisibility);

    // Default segment labels sit inside at the centre, full labels take the direction-dependent
    // placement, and totals get LabelPlacementNone.
    plotStyle = plotStyle.LabelPlacement
      .Push(new StaticCustomization<ILabelPlacement>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
        LabelPlacementInside.Center))
      .Push(new StaticCustomization<ILabelPlacement>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
        plotSegmentLabels_placement_outside))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllValueAxisLabelCustomizationTarget(),
        AxisLabelPlacementOutside.All))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllCategoryLabelCustomizationTarget(),
        AxisLabelPlacementOutside.All))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllAuxiliaryLabelCustomizationTarget(),
        AuxiliaryLabelPlacementDefault.Instance))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllTotalLabelsCustomizationTarget(),
        LabelPlacementNone.Instance))
      .Pipe(plotStyle.WithLabelPlacement);

    // Totals are pushed as not visible, matching their LabelPlacementNone. Full labels get no
    // visibility entry here.
    plotStyle = plotStyle.Visibility
      .Push(new StaticCustomization<bool>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), true))
      .Push(new StaticCustomization<bool>(
        new AllValueAxisLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllCategoryLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllAuxiliaryLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllTotalLabelsCustomizationTarget(), false))
      .Pipe(plotStyle.WithVisibility);

    // Default segment labels show PercentageLabelCalculation.Percentage instead of the raw value.
    plotStyle = plotStyle.LabelCalculation
      .Push(new StaticCustomization<ILabelCalculation>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
        PercentageLabelCalculation.Percentage))
      .Pipe(plotStyle.WithLabelCalculation);

    // Border styling
    plotStyle = AppendBorderStyle(plotStyle);

    return plotDefinition.WithStyle(plotStyle);
  }

  /// <summary>
  /// Stacked-bar defaults: stacked-bar segment labels centred inside, line-series labels outside,
  /// full labels Near whatever the direction, totals and axis labels outside, and the shared border
  /// style. No thickness is pushed.
  /// </summary>
  private IStaticStylePlotDefinition ApplyStackedBarDefaultStyle(IStaticStylePlotDefinition plotDefinition)
  {
    var plotStyle = plotDefinition.Style;

    // Labels customization
    plotStyle = plotStyle.LabelPlacement
      .Push(new StaticCustomization<ILabelPlacement>(
        SeriesLabelsWithPlotKindCustomizationTarget.StackedBar, LabelPlacementInside.Center))
      .Push(new StaticCustomization<ILabelPlacement>(
        SeriesLabelsWithPlotKindCustomizationTarget.Line, LabelPlacementOutside.Instance))
      .Push(new StaticCustomization<ILabelPlacement>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
        LabelPlacementSeriesOutside.Near))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllTotalLabelsCustomizationTarget(),
        LabelPlacementOutside.Instance))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllValueAxisLabelCustomizationTarget(),
        AxisLabelPlacementOutside.All))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllCategoryLabelCustomizationTarget(),
        AxisLabelPlacementOutside.All))
      .Push(new StaticCustomization<ILabelPlacement>(
          new AllAuxiliaryLabelCustomizationTarget(),
          AuxiliaryLabelPlacementDefault.Instance))
      .Pipe(plotStyle.WithLabelPlacement);

    // Visibility covers automatic segment labels, totals, category labels and auxiliary labels.
    // Value-axis labels receive a placement above but no visibility entry here.
    plotStyle = plotStyle.Visibility
      .Push(new StaticCustomization<bool>(
          new StackedBarAutomaticSegmentLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
          new AllTotalLabelsCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
          new AllCategoryLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllAuxiliaryLabelCustomizationTarget(), true))
      .Pipe(plotStyle.WithVisibility);

    // Border styling
    plotStyle = AppendBorderStyle(plotStyle);

    return plotDefinition.WithStyle(plotStyle);
  }

  /// <summary>
  /// Same as the stacked-bar defaults except for four points: the preferred value-axis thickness is
  /// added, line-series labels use LabelPlacementPointOuter, full labels are hidden, and line and
  /// value-axis labels are explicitly shown.
  /// </summary>
  private IStaticStylePlotDefinition ApplyStackedBarWithLineDefaultStyle(IStaticStylePlotDefinition plotDefinition)
  {
    var plotStyle = plotDefinition.Style;

    // Styling
    plotStyle = plotStyle.LineThickness
      .Push(StaticCustomization.Create<double>(
        new AllValueAxisCustomizationTarget(), _preferences.ValueAxisThickness))
      .Pipe(plotStyle.WithLineThickness);

    // Labels customization
    plotStyle = plotStyle.LabelPlacement
      .Push(new StaticCustomization<ILabelPlacement>(
        SeriesLabelsWithPlotKindCustomizationTarget.StackedBar, LabelPlacementInside.Center))
      .Push(new StaticCustomization<ILabelPlacement>(
        SeriesLabelsWithPlotKindCustomizationTarget.Line, LabelPlacementPointOuter.Instance))
      .Push(new StaticCustomization<ILabelPlacement>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
        LabelPlacementSeriesOutside.Near))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllTotalLabelsCustomizationTarget(),
        LabelPlacementOutside.Instance))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllValueAxisLabelCustomizationTarget(),
        AxisLabelPlacementOutside.All))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllCategoryLabelCustomizationTarget(),
        AxisLabelPlacementOutside.All))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllAuxiliaryLabelCustomizationTarget(),
        AuxiliaryLabelPlacementDefault.Instance))
      .Pipe(plotStyle.WithLabelPlacement);

    // Full labels are pushed as false after the automatic segment labels are pushed as true, and
    // line-series labels are shown. These entries follow the order listed here.
    plotStyle = plotStyle.Visibility
      .Push(new StaticCustomization<bool>(
        new StackedBarAutomaticSegmentLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), false))
      .Push(new StaticCustomization<bool>(
        SeriesLabelsWithPlotKindCustomizationTarget.Line, true))
      .Push(new StaticCustomization<bool>(
        new AllValueAxisLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllTotalLabelsCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllCategoryLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllAuxiliaryLabelCustomizationTarget(), true))
      .Pipe(plotStyle.WithVisibility);

    // Border styling
    plotStyle = AppendBorderStyle(plotStyle);

    return plotDefinition.WithStyle(plotStyle);
  }

  /// <summary>
  /// Only a definition with a category axis whose settings are a CategoryAxisSettings gets its axis
  /// replaced. ApplyCategoryGap runs for every definition, replaced or not. Both casts back to
  /// TPlotDefinition throw InvalidCastException if the returned object is not of that type.
  /// </summary>
  private TPlotDefinition ConfigureCategoryAxis<TPlotDefinition>(TPlotDefinition plotDefinition)
    where TPlotDefinition : IPlotDefinition
  {
    if (plotDefinition is IPlotDefinitionWithCategoryAxis plotWithCategoryAxis &&
        plotWithCategoryAxis.CategoryAxis is CategoryAxisSettings)
    {
      // The settings are created at Origo and then moved to Outside, so the axis ends up outside
      // with no tickmarks.
      var settings = AutomaticCategoryAxisSettings.Create(AxisPlacement.Origo).WithPlacement(AxisPlacement.Outside)
        .WithTickmarkPosition(TickmarkPosition.None);
      plotDefinition = (TPlotDefinition)(object)plotWithCategoryAxis
        .WithCategoryAxis(settings);
    }

    return (TPlotDefinition)(object)ApplyCategoryGap(plotDefinition);
  }

  /// <summary>
  /// Swaps an edge for the other direction. In a horizontal chart, Left becomes Bottom and Right
  /// becomes Top. In a vertical chart, Bottom becomes Left and Top becomes Right. Every other pair
  /// is returned unchanged; for example, Top in a horizontal chart stays Top.
  /// </summary>
  private static Dratanor.Elements.Primitives.Position ConvertPosition(
    Dratanor.Elements.Primitives.Position position, ChartDirection direction) => position switch
    {
      Dratanor.Elements.Primitives.Position.Left when direction is ChartDirection.Horizontal => Dratanor.Elements.Primitives.Position.Bottom,
      Dratanor.Elements.Primitives.Position.Bottom when direction is ChartDirection.Vertical => Dratanor.Elements.Primitives.Position.Left,
      Dratanor.Elements.Primitives.Position.Right when direction is ChartDirection.Horizontal => Dratanor.Elements.Primitives.Position.Top,
      Dratanor.Elements.Primitives.Position.Top when direction is ChartDirection.Vertical => Dratanor.Elements.Primitives.Position.Right,
      _ => position,
    };

  /// <summary>
  /// The styles every chart kind starts from, before its own defaults: those preferences that hold for all kinds, the
  /// chart font size, the gridline thickness (none when gridlines are turned off), the category axis thickness, the
  /// line thickness of line series and the fill of new auxiliary rectangles and text boxes. A preference that is not
  /// set adds nothing.
  /// </summary>
  private IStaticStylePlotDefinition ApplyBaseStyles(IStaticStylePlotDefinition plotDefinition)
  {
    var plotStyle = plotDefinition.Style;

    // Font size is pushed for all text only when the preference has a value.
    if (_preferences.ChartFontSize is { } fontSize)
    {
      plotStyle = plotStyle.FontSize
        .Push(new StaticCustomization<IFontSizeValue>(new AllTextCustomizationTarget(), new ActualFontSizeValue(fontSize)))
        .Pipe(plotStyle.WithFontSize);
    }

    // The gridline, category-axis and line-plot thickness pushes are collected on this local stack
    // and applied with a single WithLineThickness.
    var lineThickness = plotStyle.LineThickness;
    // When the preference is set to true, gridlines get GridlineThickness. When it is false, they
    // get 0. When it is unset, nothing is pushed and the existing stack decides.
    if (_preferences.GridlineVisibility is { } gridlineVisibility)
      lineThickness = lineThickness.Push(StaticCustomization.Create<double>(new AllGridlinesCustomizationTarget(), gridlineVisibility ? _preferences.GridlineThickness : 0));

    if (_preferences.CategoryAxisThickness is { } categoryAxisThickness)
      lineThickness = lineThickness.Push(StaticCustomization.Create<double>(new CategoryAxisCustomizationTarget(), categoryAxisThickness));

    // The thickness of series in line plots is targeted by plot kind, not by series.
    if (_preferences.LinePlotLineThickness is { } linePlotLineThickness)
      lineThickness = lineThickness.Push(StaticCustomization.Create<double>(SeriesWithPlotKindCustomizationTarget.Create(PlotKind.LinePlot), linePlotLineThickness));

    plotStyle = plotStyle.WithLineThickness(lineThickness);

    // Rectangle and text-box fills are pushed separately, each only when its preference is set.
    // All fill pushes then go through one WithFillColor.
    var fillColor = plotStyle.FillColor;
    if (_preferences.DefaultAuxiliaryRectangleFillColor is { } rectangleFill)
      fillColor = fillColor.Push(new StaticCustomization<IColorPointer>(new AllAuxiliaryShapesOfTypeCustomizationTarget(AuxiliaryShapeType.Rectangle), rectangleFill));

    if (_preferences.DefaultAuxiliaryTextBoxFillColor is { } textBoxFill)
      fillColor = fillColor.Push(new StaticCustomization<IColorPointer>(new AllAuxiliaryShapesOfTypeCustomizationTarget(AuxiliaryShapeType.Textbox), textBoxFill));

    plotStyle = plotStyle.WithFillColor(fillColor);

    return plotDefinition.WithStyle(plotStyle);
  }

  /// <summary>
  /// The classic waterfall's labels: segments inside at the centre, totals outside, axis and category labels outside
  /// the axes, all shown.
  /// </summary>
  private IStaticStylePlotDefinition ApplyWaterfallDefaultStyle(IStaticStylePlotDefinition plotDefinition)
  {
    var plotStyle = plotDefinition.Style;

    // Unlike the stacked-bar defaults, there are no entries for line-series or full labels. Only
    // stacked-bar segment, total, axis and auxiliary labels are placed.
    plotStyle = plotStyle.LabelPlacement
      .Push(new StaticCustomization<ILabelPlacement>(
        SeriesLabelsWithPlotKindCustomizationTarget.StackedBar, LabelPlacementInside.Center))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllTotalLabelsCustomizationTarget(),
        LabelPlacementOutside.Instance))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllValueAxisLabelCustomizationTarget(),
        AxisLabelPlacementOutside.All))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllCategoryLabelCustomizationTarget(),
        AxisLabelPlacementOutside.All))
      .Push(new StaticCustomization<ILabelPlacement>(
        new AllAuxiliaryLabelCustomizationTarget(),
        AuxiliaryLabelPlacementDefault.Instance))
      .Pipe(plotStyle.WithLabelPlacement);

    // Visibility uses SeriesLabelType.Default for segment labels, while placement above targets
    // stacked-bar series labels.
    plotStyle = plotStyle.Visibility
      .Push(new StaticCustomization<bool>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), true))
      .Push(new StaticCustomization<bool>(
        new AllTotalLabelsCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllCategoryLabelCustomizationTarget(), true))
      .Push(new StaticCustomization<bool>(
        new AllAuxiliaryLabelCustomizationTarget(), true))
      .Pipe(plotStyle.WithVisibility);

    // The same border styling is appended as for the stacked kinds.
    plotStyle = AppendBorderStyle(plotStyle);

    return plotDefinition.WithStyle(plotStyle);
  }

  /// <summary>
  /// The flex waterfall labels its segments and totals as the classic waterfall does.
  /// </summary>
  private IStaticStylePlotDefinition ApplyWaterfallFlexDefaultStyle(IStaticStylePlotDefinition plotDefinition)
    => ApplyWaterfallDefaultStyle(plotDefinition);
}
