/*
 * Builds a fully configured default plot definition for a requested plot type by choosing a
 * concrete definition factory and then chaining setup steps through Pipe. Most axis-based types
 * follow the same order: create the definition in its orientation, build value axes, configure the
 * category axis, apply base styles, apply a type-specific default style, then apply preferences.
 * Pie, donut and radar skip the axis steps, and scatter, bubble, pie, donut and radar skip
 * ApplyPreferences. The value-axis key generator is an instance field shared by the constructors
 * and by CreateValueAxes, and the auxiliary key generator is passed only to the two waterfall
 * constructors.
 */
using System;

using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Theming;

using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Chart
{
    public sealed partial class PlotDefinitionFactory : IPlotDefinitionFactory
    {
        /// <summary>
        /// Returns a new definition for each call, and defaultColorKey goes only to the first
        /// construction step of each branch. Unlisted plot types throw InvalidOperationException
        /// instead of falling back to a default. For example, PlotType.Mekko100 runs
        /// Mekko100PlotDefinition.CreateHorizontal, CreateValueAxes with Mekko100,
        /// ConfigureCategoryAxis, ApplyBaseStyles, ApplyMekko100DefaultStyle, ApplyPreferences and
        /// finally RemoveGridlines.
        /// </summary>
        public IPlotDefinition CreateDefaultChartPlotDefinition(PlotType plotType, IColorSchemePointer defaultColorKey)
        {
            // Column types use the CreateHorizontal constructors and bar types use CreateVertical,
            // so a column/bar pair differs only in orientation. The pair may also differ in the
            // fixed size axis: Stacked100Column sets a relative width of 56 and Stacked100Bar sets
            // a relative height, while both waterfall orientations set width. These size settings
            // come before CreateValueAxes, so every later step receives the sized definition.
            // CreateValueAxes receives plotType itself, so types sharing a definition class can
            // still get different axes. Both mekko branches, scatter and bubble end with
            // RemoveGridlines, which for mekko runs after ApplyPreferences. The radar branches
            // pass _preferences directly to ApplyRadarDefaultStyle. The flex waterfall types are
            // built by separate helper methods.
            IPlotDefinition resultingPlotDefinition = plotType switch
            {
                PlotType.StackedColumn => StackedBarWithLinePlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyStackedBarDefaultStyle)
                                                        .Pipe(ApplyPreferences),
                PlotType.StackedColumnWithLine => StackedBarWithLinePlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyStackedBarWithLineDefaultStyle)
                                                        .Pipe(ApplyPreferences),

                PlotType.StackedBar => StackedBarWithLinePlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyStackedBarDefaultStyle)
                                                        .Pipe(ApplyPreferences),
                PlotType.StackedBarWithLine => StackedBarWithLinePlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyStackedBarWithLineDefaultStyle)
                                                        .Pipe(ApplyPreferences),

                PlotType.ClusteredColumn => ClusteredBarWithLinePlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyClusteredBarDefaultStyle)
                                                        .Pipe(ApplyPreferences),
                PlotType.ClusteredColumnWithLine => ClusteredBarWithLinePlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyClusteredBarWithLineDefaultStyle)
                                                        .Pipe(ApplyPreferences),

                PlotType.ClusteredBar => ClusteredBarWithLinePlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyClusteredBarDefaultStyle)
                                                        .Pipe(ApplyPreferences),
                PlotType.ClusteredBarWithLine => ClusteredBarWithLinePlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyClusteredBarWithLineDefaultStyle)
                                                        .Pipe(ApplyPreferences),

                PlotType.Dumbbell => DumbbellPlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                        .Pipe(ConfigureCategoryAxis)
                                        .Pipe(ApplyBaseStyles)
                                        .Pipe(ApplyDumbbellDefaultStyle)
                                        .Pipe(ApplyPreferences),
                PlotType.DumbbellVertical => DumbbellPlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator)
                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                        .Pipe(ConfigureCategoryAxis)
                                        .Pipe(ApplyBaseStyles)
                                        .Pipe(ApplyDumbbellDefaultStyle)
                                        .Pipe(ApplyPreferences),

                PlotType.StackedArea => StackedAreaPlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                                                    .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                                    .Pipe(ConfigureCategoryAxis)
                                                                    .Pipe(ApplyBaseStyles)
                                                                    .Pipe(ApplyAreaDefaultStyle)
                                                                    .Pipe(ApplyPreferences),

                PlotType.WaterfallFlexHorizontal => CreateHorizontalWaterfallFlexPlotDefinition(defaultColorKey),
                PlotType.Waterfall => WaterfallPlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator, _auxiliaryKeyGenerator)
                                                                        .WithWidth(ModableValue.Create(56.0, SizeSettingMode.Relative))
                                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                                        .Pipe(ConfigureCategoryAxis)
                                                                        .Pipe(ApplyBaseStyles)
                                                                        .Pipe(ApplyWaterfallDefaultStyle)
                                                                        .Pipe(ApplyPreferences),

                PlotType.WaterfallFlexVertical => CreateVerticalWaterfallFlexPlotDefinition(defaultColorKey),
                PlotType.WaterfallVertical => WaterfallPlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator, _auxiliaryKeyGenerator)
                                                                        .WithWidth(ModableValue.Create(56.0, SizeSettingMode.Relative))
                                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                                        .Pipe(ConfigureCategoryAxis)
                                                                        .Pipe(ApplyBaseStyles)
                                                                        .Pipe(ApplyWaterfallDefaultStyle)
                                                                        .Pipe(ApplyPreferences),

                PlotType.LinePlot => LinePlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyLineDefaultStyle)
                                                        .Pipe(ApplyPreferences),
                PlotType.LinePlotVertical => LinePlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyLineDefaultStyle)
                                                        .Pipe(ApplyPreferences),
                PlotType.LinePlotIndexed => LinePlotDefinition.CreateIndexed(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyLineDefaultStyle)
                                                        .Pipe(ApplyPreferences),
                PlotType.LinePlotWithConfidence => LinePlotDefinition.CreateWithConfidence(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyLineDefaultStyle)
                                                        .Pipe(ApplyPreferences),

                PlotType.Stacked100Column => Stacked100ColumnPlotDefinition.CreateDefault(defaultColorKey, _valueAxisKeyGenerator)
                                                                            .WithWidth(ModableValue.Create(56.0, SizeSettingMode.Relative))
                                                                            .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                                            .Pipe(ConfigureCategoryAxis)
                                                                            .Pipe(ApplyBaseStyles)
                                                                            .Pipe(ApplyStacked100DefaultStyle)
                                                                            .Pipe(ApplyPreferences),
                PlotType.Stacked100Area => Stacked100AreaPlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                                                            .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                                            .Pipe(ConfigureCategoryAxis)
                                                                            .Pipe(ApplyBaseStyles)
                                                                            .Pipe(ApplyArea100DefaultStyle)
                                                                            .Pipe(ApplyPreferences),
                PlotType.Stacked100Bar => Stacked100BarPlotDefinition.CreateDefault(defaultColorKey, _valueAxisKeyGenerator)
                                                                            .WithHeight(ModableValue.Create(56.0, SizeSettingMode.Relative))
                                                                            .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                                            .Pipe(ConfigureCategoryAxis)
                                                                            .Pipe(ApplyBaseStyles)
                                                                            .Pipe(ApplyStacked100DefaultStyle)
                                                                            .Pipe(ApplyPreferences),

                PlotType.StackedAreaVertical => StackedAreaPlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator)
                                                                    .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                                    .Pipe(ConfigureCategoryAxis)
                                                                    .Pipe(ApplyBaseStyles)
                                                                    .Pipe(ApplyAreaDefaultStyle)
                                                                    .Pipe(ApplyPreferences),
                PlotType.Stacked100AreaVertical => Stacked100AreaPlotDefinition.CreateVertical(defaultColorKey, _valueAxisKeyGenerator)
                                                                            .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                                            .Pipe(ConfigureCategoryAxis)
                                                                            .Pipe(ApplyBaseStyles)
                                                                            .Pipe(ApplyArea100DefaultStyle)
                                                                            .Pipe(ApplyPreferences),

                PlotType.MekkoStacked => MekkoPlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                                                            .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                                            .Pipe(ConfigureCategoryAxis)
                                                                            .Pipe(ApplyBaseStyles)
                                                                            .Pipe(ApplyMekkoDefaultStyle)
                                                                            .Pipe(ApplyPreferences)
                                                                            .Pipe(RemoveGridlines),

                PlotType.Mekko100 => Mekko100PlotDefinition.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
                                                                            .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                                            .Pipe(ConfigureCategoryAxis)
                                                                            .Pipe(ApplyBaseStyles)
                                                                            .Pipe(ApplyMekko100DefaultStyle)
                                                                            .Pipe(ApplyPreferences)
                                                                            .Pipe(RemoveGridlines),

                PlotType.Pie => PiePlotDefinition.CreateHorizontalPie(defaultColorKey)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyPieDefaultStyle),

                PlotType.Donut => PiePlotDefinition.CreateHorizontalDonut(defaultColorKey)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyPieDefaultStyle),
                PlotType.Radar => CreateRadarPlotDefinition(defaultColorKey)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(x => ApplyRadarDefaultStyle(x, _preferences)),
                PlotType.Radar100 => CreateRadar100PlotDefinition(defaultColorKey)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(x => ApplyRadarDefaultStyle(x, _preferences)),

                PlotType.Scatter or PlotType.Bubble => ScatterPlotDefinition.Create(defaultColorKey, _valueAxisKeyGenerator)
                                                        .Pipe(x => CreateValueAxes(x, plotType, _valueAxisKeyGenerator))
                                                        .Pipe(ConfigureCategoryAxis)
                                                        .Pipe(ApplyBaseStyles)
                                                        .Pipe(ApplyScatterDefaultStyle)
                                                        .Pipe(RemoveGridlines),
                _ => throw new InvalidOperationException($"Can not create plotdefinition of type [{plotType}]")
            };

            // The value is whatever the last Pipe step of the chosen branch produced, or the
            // result of the flex waterfall helper.
            return resultingPlotDefinition;
        }

    }
}
