/*
 * Builds value axes for new plot definitions and carries settings from an old plot definition over
 * to a replacement. ConvertValueAxes and ConvertSeries move axis settings across and point each
 * series item at an axis that exists. CopyAuxiliaryShapesWithCustomizations carries auxiliary
 * shapes over together with the style customizations aimed at them. The creators for waterfall and
 * radar plots build their value axes with CreateValueAxes, where the plot type decides how many
 * axes there are and where they sit. Every step returns a definition that the next step builds on.
 */
using System.Collections.Immutable;
using System.Text.Json;

using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Chart;

public sealed partial class PlotDefinitionFactory : IPlotDefinitionFactory
{
    /// <summary>
    /// Points each series item whose value-axis key matches none of the plot's axes at the first
    /// axis; items with a known key stay as they are. Example: with axes [A, B], an item keyed C
    /// moves to A and an item keyed B keeps B. Whenever an item needs moving, the plot must have at
    /// least one value axis, or indexing keys[0] throws.
    /// </summary>
    private static IPlotDefinition ConvertSeries(IPlotDefinition plotDefinition, SeriesStructure oldSeries)
    {
        // The keys are read into an array once, so the check for each item does not walk the axis
        // settings again.
        var keys = plotDefinition.ValueAxisSettings.Select(x => x.Key).ToArray();
        var series = oldSeries.Items.Select(item =>
                         {
                             if (!keys.Contains(item.ValueAxisKey))
                             {
                                 item = item.WithValueAxisKey(keys[0]);
                             }
                             return item;
                         })
                         .ToImmutableArray();
        var changedSeries = oldSeries.WithItems(series);
        return plotDefinition.WithSeries(changedSeries);
    }

    /// <summary>
    /// Copies the old axis settings into the new plot slot by slot, up to the shorter of the two
    /// lists. The new plot's extra axes keep their defaults, and the old plot's extra axes are
    /// dropped. Example: if the new plot has two axes and the old one has one, slot 0 becomes the
    /// converted old axis and slot 1 stays as created. The whole setting is replaced, so the old
    /// entry's key also takes the new one's place.
    /// </summary>
    private static IPlotDefinition ConvertValueAxes(IPlotDefinition plotDefinition, IPlotDefinition oldPlotDefinition)
    {
        // The old positions are first mapped to the new plot's chart direction, so an axis that
        // was on the left can move to match a chart turned the other way.
        var old = oldPlotDefinition.ValueAxisSettings.Select(x => x.WithPosition(ConvertPosition(x.Position, plotDefinition.ChartDirection)))
                                   .ToImmutableArray();
        var value = plotDefinition.ValueAxisSettings;
        // When the default axis type changes, the old scale limits no longer fit the new axis
        // type. Min, max and major values are then reset to automatic instead of being carried
        // over.
        var replaceValues = plotDefinition.DefaultAxisType != oldPlotDefinition.DefaultAxisType;
        for (var i = 0; i < value.Length && i < oldPlotDefinition.ValueAxisSettings.Length; i++)
        {
            var valueAxisSetting = old[i];
            // Axis breaks are never carried over; every copied axis starts with the default break
            // setting.
            valueAxisSetting = valueAxisSetting.WithAxisBreakSetting(AxisBreakSetting.Default);
            if (replaceValues)
            {
                valueAxisSetting = valueAxisSetting.WithMinValue(ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic))
                                                   .WithMaxValue(ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic))
                                                   .WithMajorValue(ModableValue<double>.Automatic());
            }
            value = value.SetItem(i, valueAxisSetting);
        }
        return plotDefinition.WithValueAxisSettings(value);
    }

    /// <summary>
    /// Copies the old plot's auxiliary shapes and then their styling. The styling is copied only
    /// when both plots have a static style. If either plot does not, only the shapes move.
    /// </summary>
    private static IPlotDefinition CopyAuxiliaryShapesWithCustomizations(IPlotDefinition newPlot, IPlotDefinition oldPlot)
    {
        newPlot = newPlot.WithAuxiliaryShapes(oldPlot.AuxiliaryShapes);
        // The pattern match comes after the shapes are set, so newStatic already holds the copied
        // shapes and WithStyle keeps them.
        if (newPlot is IStaticStylePlotDefinition newStatic && oldPlot is IStaticStylePlotDefinition oldStatic)
        {
            var style = newStatic.Style;
            var oldStyle = oldStatic.Style;
            // Each style property is handled the same way: old customizations aimed at auxiliary
            // shapes are pushed onto the new stack. A style property added later needs its own
            // line here, or its customizations for auxiliary shapes are lost on conversion.
            style = style.WithLabelPlacement(CopyCustomizations(style.LabelPlacement, oldStyle.LabelPlacement, IsAuxiliaryShapeTarget))
                         .WithNumberFormat(CopyCustomizations(style.NumberFormat, oldStyle.NumberFormat, IsAuxiliaryShapeTarget))
                         .WithBorderColor(CopyCustomizations(style.BorderColor, oldStyle.BorderColor, IsAuxiliaryShapeTarget))
                         .WithBorderThickness(CopyCustomizations(style.BorderThickness, oldStyle.BorderThickness, IsAuxiliaryShapeTarget))
                         .WithLineThickness(CopyCustomizations(style.LineThickness, oldStyle.LineThickness, IsAuxiliaryShapeTarget))
                         .WithLineDashStyle(CopyCustomizations(style.LineDashStyle, oldStyle.LineDashStyle, IsAuxiliaryShapeTarget))
                         .WithMarkerKind(CopyCustomizations(style.MarkerKind, oldStyle.MarkerKind, IsAuxiliaryShapeTarget))
                         .WithMarkerSize(CopyCustomizations(style.MarkerSize, oldStyle.MarkerSize, IsAuxiliaryShapeTarget))
                         .WithVisibility(CopyCustomizations(style.Visibility, oldStyle.Visibility, IsAuxiliaryShapeTarget))
                         .WithFillColor(CopyCustomizations(style.FillColor, oldStyle.FillColor, IsAuxiliaryShapeTarget))
                         .WithLabelRotation(CopyCustomizations(style.LabelRotation, oldStyle.LabelRotation, IsAuxiliaryShapeTarget))
                         .WithLabelData(CopyCustomizations(style.LabelData, oldStyle.LabelData, IsAuxiliaryShapeTarget))
                         .WithLabelCalculation(CopyCustomizations(style.LabelCalculation,
                                                                  oldStyle.LabelCalculation,
                                                                  IsAuxiliaryShapeTarget))
                         .WithDateFormat(CopyCustomizations(style.DateFormat, oldStyle.DateFormat, IsAuxiliaryShapeTarget))
                         .WithFontColor(CopyCustomizations(style.FontColor, oldStyle.FontColor, IsAuxiliaryShapeTarget))
                         .WithFontSize(CopyCustomizations(style.FontSize, oldStyle.FontSize, IsAuxiliaryShapeTarget))
                         .WithLabelFontFamily(CopyCustomizations(style.LabelFontFamily, oldStyle.LabelFontFamily, IsAuxiliaryShapeTarget))
                         .WithFontWeight(CopyCustomizations(style.FontWeight, oldStyle.FontWeight, IsAuxiliaryShapeTarget))
                         .WithFontStyle(CopyCustomizations(style.FontStyle, oldStyle.FontStyle, IsAuxiliaryShapeTarget))
                         .WithFontUnderline(CopyCustomizations(style.FontUnderline, oldStyle.FontUnderline, IsAuxiliaryShapeTarget));
            newPlot = newStatic.WithStyle(style);
        }
        return newPlot;
    }

    /// <summary>
    /// Filters the old stack's customizations with shouldPort and pushes the ones that pass onto
    /// the new stack in their original order. They therefore sit above whatever the new stack
    /// already held. If nothing passes the filter, the new stack comes back unchanged.
    /// </summary>
    private static StaticCustomizationStack<T> CopyCustomizations<T>(StaticCustomizationStack<T> newStack,
                                                                     StaticCustomizationStack<T> oldStack,
                                                                     Func<IStaticCustomizationTarget, bool> shouldPort
    ) =>
        oldStack.Customizations.Where(x => shouldPort(x.Target)).Aggregate(newStack, (stack, customization) => stack.Push(customization));

    /// <summary>
    /// The flex variant is used only when both configuration flags are enabled. If either one is
    /// off, the classic waterfall is built. Example: with only "WaterfallFlex" on, the classic
    /// waterfall is still built.
    /// </summary>
    private IPlotDefinition CreateHorizontalWaterfallFlexPlotDefinition(IColorSchemePointer defaultColorKey)
    {
        if (!_configuration.IsEnabled("WaterfallFlexInsertOverride") ||
            !_configuration.IsEnabled("WaterfallFlex"))
        {
            // Only the classic variant takes the auxiliary key generator. Both variants share the
            // same 56 relative width and the same pipeline order; only the default-style step
            // differs.
            return WaterfallPlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator, _auxiliaryKeyGenerator)
                                          .WithWidth(ModableValue.Create(56D, SizeSettingMode.Relative))
                                          .Pipe(x => CreateValueAxes(x, PlotType.Waterfall, _valueAxisKeyGenerator))
                                          .Pipe(ConfigureCategoryAxis)
                                          .Pipe(ApplyBaseStyles)
                                          .Pipe(ApplyWaterfallDefaultStyle)
                                          .Pipe(ApplyPreferences);
        }

        // Value axes are created before the base styles, the flex default style and the
        // preferences are applied, so those later steps see the finished axes.
        return WaterfallFlexPlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                          .WithWidth(ModableValue.Create(56D, SizeSettingMode.Relative))
                                          .Pipe(x => CreateValueAxes(x, PlotType.Waterfall, _valueAxisKeyGenerator))
                                          .Pipe(ConfigureCategoryAxis)
                                          .Pipe(ApplyBaseStyles)
                                          .Pipe(ApplyWaterfallFlexDefaultStyle)
                                          .Pipe(ApplyPreferences);
    }

    /// <summary>
    /// Radar axes are built and then passed to the radar constructor, instead of being attached
    /// through the generic CreateValueAxes. Preferences are applied to each axis before
    /// construction.
    /// </summary>
    private RadarPlotDefinition CreateRadarPlotDefinition(IColorSchemePointer defaultColorKey)
    {
        var axisSettings = CreateValueAxes(PlotType.Radar, _valueAxisKeyGenerator)
                           .Select(ApplyPreferences)
                           .ToImmutableArray();
        return RadarPlotDefinition.Create(defaultColorKey, axisSettings);
    }

    /// <summary>
    /// A Radar100 plot is a radar plot with normalisation switched on; its axes and colours are
    /// built the same way.
    /// </summary>
    private RadarPlotDefinition CreateRadar100PlotDefinition(IColorSchemePointer defaultColorKey) =>
        CreateRadarPlotDefinition(defaultColorKey).WithNormalize(true);

    /// <summary>
    /// Yields the default value axes for a plot type, and each axis takes the next key from keyGen.
    /// The sequence is lazy, so keys are drawn only when the caller enumerates it. Plot types not
    /// listed yield no axes.
    /// </summary>
    private IEnumerable<ValueAxisSettings> CreateValueAxes(PlotType plotType, IUniqueKeyGenerator<ValueAxisKey> keyGen)
    {
        switch (plotType)
        {
            // Column, dumbbell, waterfall and Mekko types get one left axis and pass false for
            // both flags.
            case PlotType.StackedColumn:
            case PlotType.ClusteredColumn:
            case PlotType.Dumbbell:
            case PlotType.Waterfall:
            case PlotType.Mekko100:
            case PlotType.MekkoStacked:
                yield return ValueAxisSettings.CreateDefault(Position.Left, GetValueAxisDefaultVisibility(false), false)
                                              .WithKey(keyGen.GetNext());
                yield break;

            // Area, line and radar types, and the 100% column and area types, get one left axis
            // with both flags true.
            case PlotType.StackedArea:
            case PlotType.LinePlot:
            case PlotType.Stacked100Column:
            case PlotType.Stacked100Area:
            case PlotType.LinePlotIndexed:
            case PlotType.LinePlotWithConfidence:
            case PlotType.Radar:
            case PlotType.Radar100:
                yield return ValueAxisSettings.CreateDefault(Position.Left, GetValueAxisDefaultVisibility(true), true)
                                              .WithKey(keyGen.GetNext());
                yield break;

            // Column plots with an added line get two axes, left and right, in that order, so the
            // first key belongs to the left axis.
            case PlotType.StackedColumnWithLine:
            case PlotType.ClusteredColumnWithLine:
                yield return ValueAxisSettings.CreateDefault(Position.Left, GetValueAxisDefaultVisibility(true), true).WithKey(keyGen.GetNext());
                yield return ValueAxisSettings.CreateDefault(Position.Right, GetValueAxisDefaultVisibility(true), true).WithKey(keyGen.GetNext());
                yield break;

            // Horizontal bar, vertical dumbbell and vertical waterfall types place their single
            // axis at the bottom instead of on the left.
            case PlotType.StackedBar:
            case PlotType.ClusteredBar:
            case PlotType.DumbbellVertical:
            case PlotType.WaterfallVertical:
                yield return ValueAxisSettings.CreateDefault(Position.Bottom, GetValueAxisDefaultVisibility(false), false)
                                              .WithKey(keyGen.GetNext());
                yield break;

            case PlotType.Stacked100Bar:
            case PlotType.StackedAreaVertical:
            case PlotType.LinePlotVertical:
            case PlotType.Stacked100AreaVertical:
                yield return ValueAxisSettings.CreateDefault(Position.Bottom, GetValueAxisDefaultVisibility(true), true)
                                              .WithKey(keyGen.GetNext());
                yield break;

            // Bar plots with an added line get a bottom axis first and then a top axis.
            case PlotType.StackedBarWithLine:
            case PlotType.ClusteredBarWithLine:
                yield return ValueAxisSettings.CreateDefault(Position.Bottom, GetValueAxisDefaultVisibility(true), true).WithKey(keyGen.GetNext());
                yield return ValueAxisSettings.CreateDefault(Position.Top, GetValueAxisDefaultVisibility(true), true).WithKey(keyGen.GetNext());
                yield break;

            // Scatter and bubble plots are the only types here with axes in two directions: left
            // first, then bottom.
            case PlotType.Scatter:
            case PlotType.Bubble:
                yield return ValueAxisSettings.CreateDefault(Position.Left, GetValueAxisDefaultVisibility(true), true).WithKey(keyGen.GetNext());
                yield return ValueAxisSettings.CreateDefault(Position.Bottom, GetValueAxisDefaultVisibility(true), true).WithKey(keyGen.GetNext());
                yield break;
            // Any other plot type ends up with an empty axis list.
            default:
                 yield break;
        }
    }

    /// <summary>
    /// Attaches the default axes for plotType to the definition, with preferences applied to each
    /// axis. ToImmutableArray enumerates the lazy sequence once, so keys are drawn exactly once.
    /// The cast through object needs WithValueAxisSettings to return an instance of
    /// TPlotDefinition, or it throws InvalidCastException.
    /// </summary>
    private TPlotDefinition CreateValueAxes<TPlotDefinition>(TPlotDefinition plotDefinition, PlotType plotType, IUniqueKeyGenerator<ValueAxisKey> keyGen)
    where TPlotDefinition : IPlotDefinition =>
        (TPlotDefinition)(object)plotDefinition.WithValueAxisSettings(CreateValueAxes(plotType, keyGen).Select(ApplyPreferences).ToImmutableArray());

    /// <summary>
    /// Works like the horizontal creator but passes WaterfallVertical, so the single value axis is
    /// placed at the bottom.
    /// </summary>
    private IPlotDefinition CreateVerticalWaterfallFlexPlotDefinition(IColorSchemePointer defaultColorKey)
    {
        if (!_configuration.IsEnabled("WaterfallFlexInsertOverride") ||
            !_configuration.IsEnabled("WaterfallFlex"))
        {
            return WaterfallPlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator, _auxiliaryKeyGenerator)
                                          .WithWidth(ModableValue.Create(56D, SizeSettingMode.Relative))
                                          .Pipe(x => CreateValueAxes(x, PlotType.WaterfallVertical, _valueAxisKeyGenerator))
                                          .Pipe(ConfigureCategoryAxis)
                                          .Pipe(ApplyBaseStyles)
                                          .Pipe(ApplyWaterfallDefaultStyle)
                                          .Pipe(ApplyPreferences);
        }

        return WaterfallFlexPlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator)
                                          .WithWidth(ModableValue.Create(56D, SizeSettingMode.Relative))
                                          .Pipe(x => CreateValueAxes(x, PlotType.WaterfallVertical, _valueAxisKeyGenerator))
                                          .Pipe(ConfigureCategoryAxis)
                                          .Pipe(ApplyBaseStyles)
                                          .Pipe(ApplyWaterfallFlexDefaultStyle)
                                          .Pipe(ApplyPreferences);
    }
}
