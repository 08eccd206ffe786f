/*
 * Turns a plot definition into grouped plots and writes the matching syntax nodes into a syntax
 * package. GeneratePlots groups the visible series by value axis and plot kind, making one
 * GeneratedPlot per group, and hands out value axes that no group uses as slave axes.
 * InjectStandardPlot calls GeneratePlots, then adds plots, value and slave axes, category axis,
 * gridlines and static style, in that order. Each step takes the package returned by the step
 * before it. The package is reassigned at every step, and the final result has its stack index
 * raised.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Chart.Modules;

public static class PlotGenerationModule
{
    /// <summary>
    /// Returns an empty package when there are no value axes. That check also protects the later
    /// uses of axes[0].
    /// </summary>
    public static GeneratedPlotPackage GeneratePlots(IPlotDefinition plotDefinition, Func<IPlotSeriesSettings, PlotKind> getPlotKind)
    {
        ICategoryAxisConfiguration categoryAxisConfiguration = GetCategoryAxisConfiguration(plotDefinition);

        var axes = plotDefinition.ValueAxisSettings;
        var serie = plotDefinition.Series.VisibleSeries().ToArray();
        // Counts only the visible series; every ColorSchemeBrush gets this total together with its
        // own index.
        int seriesCount = serie.Length;

        if (axes.Length == 0)
            return GeneratedPlotPackage.Empty;

        // With no visible series, DefaultIfEmpty adds one placeholder series on the first axis, so
        // one plot is still produced. Grouping by (axis, plot kind) splits an axis into several
        // plots. For example, A and B as bars on axis X and C as a line on X give two groups: (X,
        // bar) holding [A, B] and (X, line) holding [C].
        var series = serie
                     .Select((item, index) => {
                         var key = item.Key;
                         // A series that names an unknown value axis falls back to the first axis,
                         // so every group key refers to an existing axis.
                         var axisKey = axes.Any(a => a.Key == item.ValueAxisKey) ? item.ValueAxisKey : axes[0].Key;
                         IDataPointer dataPointer = new PartialDataPointer(item.DataKey, plotDefinition.Series.Direction);
                         // Any mode other than Automatic pins the series to its own single colour;
                         // otherwise it uses the definition's shared colour scheme.
                         var colorKey = item.ColorPointer.Mode != SettingMode.Automatic
                                            ? new SingleColorSchemePointer(item.ColorPointer.Value)
                                            : plotDefinition.ColorKey;

                         return (
                             Key: key,
                             AxisKey: axisKey,
                             DataPointer: dataPointer,
                             ColorKey: colorKey,
                             Index: index,
                             Settings: item.Settings);
                     })
                     .DefaultIfEmpty((SeriesKey.Empty, axes[0].Key, InheritDataPointer.Instance, plotDefinition.ColorKey, 0, PlotSeriesSettings.Default))
                     .GroupBy(x => (x.AxisKey, getPlotKind(x.Settings)))
                     .ToImmutableDictionary(x => x.Key,
                                            x => x.Select(s => new GeneratedSeries(s.Key,
                                                                                   s.DataPointer,
                                                                                   new ColorSchemeBrush(s.ColorKey, s.Index, seriesCount),
                                                                                   s.Settings))
                                                  .ToImmutableArray());

        // Slave axes are the value axes with no group. Because the Stack is filled in axis order,
        // Pop hands them out last axis first, at most one per plot. Plots beyond the stack's size
        // get null. Which plot receives which slave axis follows the dictionary's enumeration
        // order.
        Stack<ValueAxisSettings> slaveAxes = new(axes.Where(x => !series.Any(s => s.Key.Item1 == x.Key)));
        // Plots are sorted by the position of their axis in the axis list. Within one axis, line
        // plots come after the others, because false sorts before true.
        var plots = series.Select(kvp => {
            var slaveAxis = slaveAxes.Count > 0 ? slaveAxes.Pop()! : null;
            return new GeneratedPlot(axes.First(x => x.Key == kvp.Key.Item1),
                                     kvp.Key.Item2,
                                     kvp.Value,
                                     slaveAxis
            );
        }).OrderBy(x => axes.FindIndex(a => a.Key == x.ValueAxis.Key))
          .ThenBy(x => x.PlotKind == PlotKind.LinePlot)
          .ToImmutableArray();

        return new GeneratedPlotPackage(plots, categoryAxisConfiguration);
    }

    public static ISyntaxPackage InjectStandardPlot(this ISyntaxPackage package,
                                                    IStandardPlotDefinition plotDefinition,
                                                    PlotConfiguration plotConfiguration,
                                                    Modification.PlotDefinitionProducer producer,
                                                    ISyntaxNodeSelector nodeSelector)
    {
        package = PlotDefinitionResources.ApplyProperties(package, producer, plotDefinition.Style);
        GeneratedPlotPackage generatedPlots = GeneratePlots(plotDefinition, plotDefinition.GetPlotKindForSeries);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, new AllSelector(new ISyntaxNodeSelector[] { new AnnotationTypeSelector<IPlotSyntaxAnnotation>(), new ProducerSelector(producer) }));

        // The first plot replaces the existing plot nodes and all later plots are appended, so the
        // injection starts from a fresh set of plots.
        foreach ((GeneratedPlot? item, InjectionMode mode) in generatedPlots.Plots.Select((x, i) => (x, mode: i == 0 ? InjectionMode.Replace : InjectionMode.Append))) {
            // Each plot gets its own transformer, keyed by its plot kind and value-axis key, and
            // it runs before that plot is applied.
            var transformer = new CrossNodeTransformer(producer, producer.PlotDefinitionKey, item.PlotKind, plotDefinition.ChartDirection, item.ValueAxis.Key, plotConfiguration);

            package = package.Transform(transformer, AllSelector.Empty);
            package = plotDefinition.ApplyPlot(package, producer, nodeSelector, item, mode, plotConfiguration);
        }

        // Several plots can share one value axis, so axis and label nodes are created once per
        // distinct axis.
        foreach (GeneratedPlot item in generatedPlots.Plots.DistinctBy(x => x.ValueAxis)) {
            package = ValueAxisNodeCreator.CreateValueAxisNode(package, producer, plotConfiguration, item.ValueAxis, item.ValueAxis);
            package = PlotDefinitionResources.InjectAxisLabelNodes(package, producer, plotConfiguration, item.ValueAxis, plotDefinition.Style);
        }
        // Each slave axis is created together with the value axis of the plot that received it.
        foreach (GeneratedPlot item in generatedPlots.Plots.Where(x => x.SlaveAxis != null).DistinctBy(x => x.SlaveAxis)) {
            package = ValueAxisNodeCreator.CreateValueAxisNode(package, producer, plotConfiguration, item.SlaveAxis!, item.ValueAxis);
            package = PlotDefinitionResources.InjectAxisLabelNodes(package, producer, plotConfiguration, item.SlaveAxis!, plotDefinition.Style);
        }

        if (plotDefinition is PiePlotDefinition)
            package = PlotDefinitionResources.InjectDonutChartTitleLabelNode(package, producer);

        // Definitions without a category axis pass null here. The category axis nodes still get
        // the configuration from GeneratePlots, which is the empty configuration in that case.
        var categoryAxis = plotDefinition is IPlotDefinitionWithCategoryAxis catAxisDef ? catAxisDef.CategoryAxis : null;
        package = PlotDefinitionResources.InjectCategoryAxisNodes(package, producer, generatedPlots.CategoryAxisConfiguration, plotDefinition.ChartDirection);
        package = PlotDefinitionResources.InjectCategoryLabelNodes(package, producer, categoryAxis, nodeSelector, plotDefinition.Style, plotDefinition.Series.CategoryDimension, plotDefinition.Series.Direction);

        var gridlineSupport = plotDefinition.GetGridlineSupport();
        if (gridlineSupport.Horizontal)
            package = PlotDefinitionResources.InjectGridlineNodes(package, producer, ChartDirection.Horizontal);
        if (gridlineSupport.Vertical)
            package = PlotDefinitionResources.InjectGridlineNodes(package, producer, ChartDirection.Vertical);
        // The radar origin fill is added only when horizontal gridlines are supported.
        if (plotDefinition is RadarPlotDefinition && gridlineSupport.Horizontal)
            package = RadarPlotDefinition.InjectOrigoFillNode(package, producer);

        // MUST be last step.
        package = PlotDefinitionResources.ApplyStaticPlotStyle(package, producer, plotDefinition, plotDefinition.GetSeriesLabelTypes());

        // Raising the stack index by 10,000 moves the package to a new index range after this
        // injection.
        return package.BumpStackIndex(10_000);
    }

    /// <summary>
    /// Definitions without a category axis get an empty configuration rather than null.
    /// </summary>
    private static ICategoryAxisConfiguration GetCategoryAxisConfiguration(IPlotDefinition plotDefinition)
    {
        if (plotDefinition is IPlotDefinitionWithCategoryAxis plotDefinitionWithCategoryAxis)
            return CategoryAxisConfiguration.FromPlotDefinition(plotDefinitionWithCategoryAxis, plotDefinitionWithCategoryAxis.DefaultPointDistribution);

        return new EmptyCategoryAxisConfiguration();
    }

    public record GeneratedPlotPackage(ImmutableArray<GeneratedPlot> Plots, ICategoryAxisConfiguration CategoryAxisConfiguration)
    {
        /// <summary>
        /// Returns no plots and an empty category axis configuration; GeneratePlots uses it when
        /// there are no value axes.
        /// </summary>
        public static GeneratedPlotPackage Empty => new(ImmutableArray<GeneratedPlot>.Empty, new EmptyCategoryAxisConfiguration());
    }

    /// <summary>
    /// SlaveAxis is a value axis that no series uses, borrowed by this plot. It is null once all
    /// such axes have been handed out.
    /// </summary>
    public record GeneratedPlot(Modification.Modifiers.Generation1.Settings.ValueAxisSettings ValueAxis,
                                PlotKind PlotKind,
                                ImmutableArray<GeneratedSeries> Series,
                                Modification.Modifiers.Generation1.Settings.ValueAxisSettings? SlaveAxis);

    /// <summary>
    /// ColorKeyBrush combines the colour key with the series' index and the visible-series count.
    /// </summary>
    public record GeneratedSeries(SeriesKey Key,
                                  IDataPointer DataPointer,
                                  ColorSchemeBrush ColorKeyBrush,
                                  IPlotSeriesSettings Settings);
}
