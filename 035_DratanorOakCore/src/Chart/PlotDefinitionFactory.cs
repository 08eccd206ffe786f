/*
 * Applies default styling and category-gap sizing to plot definitions, using values from the
 * injected plot preferences. Each Apply method takes a definition's static style and pushes
 * targeted customizations onto its line thickness, visibility, label placement or label
 * calculation. Each targeted group is a chart-element group such as series labels of a type, value
 * axes, category labels, auxiliary labels or totals. Each chain is piped into the matching With
 * method, and the definition is returned with the new style. AppendBorderStyle runs last in every
 * style method and adds the optional border settings. ApplyCategoryGap turns a preferred gap into
 * a relative bar or column extent.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Theming;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Immutable;
using ModifierAuxiliaryKey = Dratanor.Oak.Core.Modification.Modifiers.ModifierAuxiliaryKey;
using ValueAxisKey = Dratanor.Oak.Core.Modification.Modifiers.ValueAxisKey;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Plot definition factory.
/// </summary>
public sealed partial class PlotDefinitionFactory : IPlotDefinitionFactory {
  private readonly IUniqueKeyGenerator<ModifierAuxiliaryKey> _auxiliaryKeyGenerator;
  private readonly Configuration.IConfiguration _configuration;
  /// <summary>
  /// Source of the preference values read below; border color, border thickness and category gap
  /// are optional and are skipped when unset, while ValueAxisThickness and AllowSeriesLabels are
  /// read unconditionally.
  /// </summary>
  private readonly IPlotPreferenceConfiguration _preferences;
  private readonly IUniqueKeyGenerator<ValueAxisKey> _valueAxisKeyGenerator;

  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="valueAxisKeyGenerator">Value axis key generator.</param>
  /// <param name="auxiliaryKeyGenerator">Auxiliary key generator.</param>
  /// <param name="preferences">Plot preferences.</param>
  /// <param name="configuration">Configuration.</param>
  public PlotDefinitionFactory(
      IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator,
      IUniqueKeyGenerator<ModifierAuxiliaryKey> auxiliaryKeyGenerator,
      IPlotPreferenceConfiguration preferences,
      Configuration.IConfiguration configuration) {

    _valueAxisKeyGenerator = valueAxisKeyGenerator;
    _auxiliaryKeyGenerator = auxiliaryKeyGenerator;
    _preferences = preferences;
    _configuration = configuration;
  }

  /// <summary>
  /// Adds border customizations targeting all series; color and thickness are checked
  /// independently, so either, both or neither may be pushed, and with neither set the style comes
  /// back unchanged.
  /// </summary>
  private StaticPlotStyle AppendBorderStyle(StaticPlotStyle style) {
    // The property pattern matches only a non-null color and binds it for the push.
    if (_preferences.BorderColor is { } borderColor) {
      style = style.BorderColor.Push(new StaticCustomization<IColorPointer>(new AllSeriesCustomizationTarget(), borderColor))
                   .Pipe(style.WithBorderColor);
    }

    if (_preferences.BorderThickness.HasValue) {
      // disconnectLength holds the preferred border thickness and is pushed as a double for all
      // series.
      var disconnectLength = _preferences.BorderThickness.Value;

      // style.WithBorderThickness is bound to the style already carrying the color change, so the
      // reassignment above must come first for that change to carry over.
      style = style.BorderThickness
                   .Push(new StaticCustomization<double>(new AllSeriesCustomizationTarget(), disconnectLength))
                   .Pipe(style.WithBorderThickness);
    }

    return style;
  }
  /// <summary>
  /// Area100 defaults match the area defaults and add a percentage calculation for default series
  /// labels.
  /// </summary>
  private IStaticStylePlotDefinition ApplyArea100DefaultStyle(IStaticStylePlotDefinition plotDefinition) {
    var style = plotDefinition.Style;
    // The value axis line thickness always comes from preferences, with no null check on this
    // value.
    style = style.LineThickness
                 .Push(StaticCustomization.Create(new AllValueAxisCustomizationTarget(), _preferences.ValueAxisThickness))
                 .Pipe(style.WithLineThickness);

    // Hides default series labels and total labels and shows value axis, category and auxiliary
    // labels.
    var visibility = style.Visibility
                          .Push(new StaticCustomization<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), false))
                          .Push(new StaticCustomization<bool>(new AllValueAxisLabelCustomizationTarget(), true))
                          .Push(new StaticCustomization<bool>(new AllCategoryLabelCustomizationTarget(), true))
                          .Push(new StaticCustomization<bool>(new AllAuxiliaryLabelCustomizationTarget(), true))
                          .Push(new StaticCustomization<bool>(new AllTotalLabelsCustomizationTarget(), false));
    
    // Full series labels are made visible only when preferences allow; otherwise no entry for them
    // is pushed, leaving whatever the incoming style already held.
    if (_preferences.AllowSeriesLabels) {
      visibility = visibility.Push(StaticCustomization.Create(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), true));
    }

    // Visibility is built in its own variable so the conditional push can join the chain before
    // the result is written back into the style.
    style = visibility.Pipe(style.WithVisibility);

    // Default series labels sit centered inside, full labels far outside the series, and axis,
    // category, auxiliary and total labels outside.
    style = style.LabelPlacement
                 .Push(new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), LabelPlacementInside.Center))
                 .Push(new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), LabelPlacementSeriesOutside.Far))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllTotalLabelsCustomizationTarget(), LabelPlacementOutside.Instance))
                 .Pipe(style.WithLabelPlacement);

    // Only default series labels get the percentage calculation; full labels keep the incoming
    // calculation.
    style = style.LabelCalculation
                 .Push(new StaticCustomization<ILabelCalculation>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), PercentageLabelCalculation.Percentage))
                 .Pipe(style.WithLabelCalculation);

    // Borders are appended after all other customizations so they apply to the fully built style.
    style = AppendBorderStyle(style);

    return plotDefinition.WithStyle(style);
  }
  /// <summary>
  /// Same chains as the Area100 defaults, without the percentage label calculation.
  /// </summary>
  private IStaticStylePlotDefinition ApplyAreaDefaultStyle(IStaticStylePlotDefinition plotDefinition) {
    var style = plotDefinition.Style;
    style = style.LineThickness
                 .Push(StaticCustomization.Create(new AllValueAxisCustomizationTarget(), _preferences.ValueAxisThickness))
                 .Pipe(style.WithLineThickness);

    var visibility = style.Visibility
                          .Push(new StaticCustomization<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), false))
                          .Push(new StaticCustomization<bool>(new AllValueAxisLabelCustomizationTarget(), true))
                          .Push(new StaticCustomization<bool>(new AllCategoryLabelCustomizationTarget(), true))
                          .Push(new StaticCustomization<bool>(new AllAuxiliaryLabelCustomizationTarget(), true))
                          .Push(new StaticCustomization<bool>(new AllTotalLabelsCustomizationTarget(), false));
    
    if (_preferences.AllowSeriesLabels) {
      visibility = visibility.Push(StaticCustomization.Create(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), true));
    }

    style = visibility.Pipe(style.WithVisibility);

    style = style.LabelPlacement
                 .Push(new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), LabelPlacementInside.Center))
                 .Push(StaticCustomization.Create<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), LabelPlacementSeriesOutside.Far))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllTotalLabelsCustomizationTarget(), LabelPlacementOutside.Instance))
                 .Pipe(style.WithLabelPlacement);

    style = AppendBorderStyle(style);

    return plotDefinition.WithStyle(style);
  }

  /// <summary>
  /// Returns the plot unchanged when no gap is set. Otherwise the gap is subtracted from 100 and
  /// applied as a relative extent on the axis each kind uses for its category size.
  /// </summary>
  private IPlotDefinition ApplyCategoryGap<TPlotDefinition>(TPlotDefinition plot)
      where TPlotDefinition : IPlotDefinition {

    if (_preferences.ChartCategoryGap is null) {
      return plot;
    }

    const double maximumWidth = 100;
    // Example: a gap of 30 gives a relative size of 100 - 30 = 70 in Relative mode.
    var relativeWidth = Modification.ModableValue<double, SizeSettingMode>.Create((maximumWidth - _preferences.ChartCategoryGap.Value), SizeSettingMode.Relative);

    // Column and waterfall kinds take the value as width and bar kinds as height. The
    // bar-with-line kinds take it as size, and any other kind falls through unchanged.
    return plot switch {
        StackedColumnPlotDefinition p => p.WithWidth(relativeWidth),
        ClusteredColumnPlotDefinition p => p.WithWidth(relativeWidth),
        Stacked100ColumnPlotDefinition p => p.WithWidth(relativeWidth),
        WaterfallPlotDefinition p => p.WithWidth(relativeWidth),
        WaterfallFlexPlotDefinition p => p.WithWidth(relativeWidth),
        StackedBarPlotDefinition p => p.WithHeight(relativeWidth),
        ClusteredBarPlotDefinition p => p.WithHeight(relativeWidth),
        Stacked100BarPlotDefinition p => p.WithHeight(relativeWidth),
        StackedBarWithLinePlotDefinition p => p.WithSize(relativeWidth),
        ClusteredBarWithLinePlotDefinition p => p.WithSize(relativeWidth),
        _ => plot
    };
  }

  /// <summary>
  /// Clustered bar defaults set placement and visibility only; unlike the other style methods here,
  /// they push no value axis line thickness.
  /// </summary>
  private IStaticStylePlotDefinition ApplyClusteredBarDefaultStyle(IStaticStylePlotDefinition plotDefinition) {
    var style = plotDefinition.Style;

    // Labels of clustered bar series and of line series are both placed outside, alongside the
    // axis, category and auxiliary placements.
    style = style.LabelPlacement
                 .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.ClusteredBar, LabelPlacementOutside.Instance))
                 .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.Line, LabelPlacementOutside.Instance))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))
                 .Pipe(style.WithLabelPlacement);

    // Shows default series labels, totals, categories and auxiliary labels; no value axis label
    // visibility is pushed here.
    style = style.Visibility
                 .Push(new StaticCustomization<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), true))
                 .Push(new StaticCustomization<bool>(new AllTotalLabelsCustomizationTarget(), true))
                 .Push(new StaticCustomization<bool>(new AllCategoryLabelCustomizationTarget(), true))
                 .Push(new StaticCustomization<bool>(new AllAuxiliaryLabelCustomizationTarget(), true))
                 .Pipe(style.WithVisibility);

    style = AppendBorderStyle(style);

    return plotDefinition.WithStyle(style);
  }
  /// <summary>
  /// Adds value axis thickness to the clustered bar defaults and places line series labels at the
  /// outer side of each point instead of outside.
  /// </summary>
  private IStaticStylePlotDefinition ApplyClusteredBarWithLineDefaultStyle(IStaticStylePlotDefinition plotDefinition) {
    var style = plotDefinition.Style;
    style = style.LineThickness
                 .Push(StaticCustomization.Create(new AllValueAxisCustomizationTarget(), _preferences.ValueAxisThickness))
                 .Pipe(style.WithLineThickness);

    style = style.LabelPlacement
                 .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.ClusteredBar, LabelPlacementOutside.Instance))
                 .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.Line, LabelPlacementPointOuter.Instance))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
                 .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))
                 .Pipe(style.WithLabelPlacement);

    // Visibility targets series labels by plot kind, both clustered bar and line, rather than by
    // label type, and also shows value axis labels.
    style = style.Visibility.Push(new StaticCustomization<bool>(SeriesLabelsWithPlotKindCustomizationTarget.ClusteredBar, true))
                 .Push(new StaticCustomization<bool>(SeriesLabelsWithPlotKindCustomizationTarget.Line, true))
                 .Push(new StaticCustomization<bool>(new AllValueAxisLabelCustomizationTarget(), true))
                 .Push(new StaticCustomization<bool>(new AllTotalLabelsCustomizationTarget(), true))
                 .Push(new StaticCustomization<bool>(new AllCategoryLabelCustomizationTarget(), true))
                 .Push(new StaticCustomization<bool>(new AllAuxiliaryLabelCustomizationTarget(), true))
                 .Pipe(style.WithVisibility);

    // Border preferences are layered on last, as in every other style method.
    style = AppendBorderStyle(style);

    return plotDefinition.WithStyle(style);
  }
}
