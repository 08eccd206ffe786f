/*
 * Turns a PowerPoint chart into a chart page object plus the data service that feeds it. Convert
 * maps the chart's type to a plot type and sends it down one of three paths: bubble and scatter,
 * pie and donut, or a general path that also handles combination charts by deriving a plot type
 * from the series' own types. Each path builds fresh color, label and axis converters, turns the
 * series into a newly keyed data service, and builds a template chart object from the plot type
 * and the project's default color scheme. It then takes one structure snapshot and applies
 * immutable updates in order. Convert finally places the result over the source chart's inner plot
 * area.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Theming;
using Dratanor.PowerPoint;
using Dratanor.PowerPoint.Augmentation;
using IChart = Dratanor.PowerPoint.Augmentation.IChart;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.ChartConverters
{
    /// <summary>
    /// Holds no per-chart state between calls; every converter and color source is created inside a
    /// conversion, so only the injected services are shared across calls.
    /// </summary>
    public sealed class ChartConverter : IChartConverter
    {
        /// <summary>
        /// Builds the starting chart object from a plot type, a color scheme and a data service;
        /// each result is then cloned through _pageObjectUniqueCloner before it is used.
        /// </summary>
        readonly IChartObjectTemplateFactory _chartObjectTemplateFactory;

        /// <summary>
        /// Called once per conversion, so each chart gets its own color source, shared by that
        /// chart's color, label and axis converters.
        /// </summary>
        readonly IColorSwatchSourceFactory _colorSourceFactory;
        /// <summary>
        /// Supplies a new key for every data service a conversion creates, so two converted charts
        /// never share a key from this generator.
        /// </summary>
        readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
        readonly IDefaultColorSchemeResolver _defaultColorSchemeResolver;
        readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;
        readonly IPlotPreferenceConfiguration _plotPreferenceConfiguration;
        /// <summary>
        /// Only LastInput is read, at each conversion, to pick the project whose default
        /// multi-color scheme the template uses.
        /// </summary>
        readonly IProjectPipeline _projectPipeline;

        /// <summary>
        /// Stores the dependencies without null checks; a null one fails only when a conversion
        /// first uses it.
        /// </summary>
        public ChartConverter(IChartObjectTemplateFactory chartObjectTemplateFactory,
                              IUniqueCloner<IPageObject> pageObjectUniqueCloner,
                              IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator,
                              IDefaultColorSchemeResolver defaultColorSchemeResolver,
                              IPlotPreferenceConfiguration plotPreferenceConfiguration,
                              IColorSwatchSourceFactory colorSourceFactory,
                              IProjectPipeline projectPipeline)
        {
            _chartObjectTemplateFactory = chartObjectTemplateFactory;
            _pageObjectUniqueCloner = pageObjectUniqueCloner;
            _dataServiceKeyGenerator = dataServiceKeyGenerator;
            _defaultColorSchemeResolver = defaultColorSchemeResolver;
            _plotPreferenceConfiguration = plotPreferenceConfiguration;
            _colorSourceFactory = colorSourceFactory;
            _projectPipeline = projectPipeline;
        }

        /// <summary>
        /// GetPlotType runs first and throws InvalidOperationException for chart types it does not
        /// list, before any data is read.
        /// </summary>
        public (ChartObject ChartObject, IDataService DataService) Convert(IChart chart)
        {
            var chartType = chart.ChartType;
            var plotTypeNullable = GetPlotType(chartType);
            (ChartObject chartObject, IDataService dataService) = (null, null);
            // Only xlCombination maps to null; that chart goes to ConvertChart with no plot type,
            // which works one out from its series.
            if (plotTypeNullable.HasValue)
            {
                var plotType = plotTypeNullable.GetValueOrDefault();
                switch (plotType)
                {
                    case Oak.Core.Chart.PlotType.Bubble:
                    case Oak.Core.Chart.PlotType.Scatter:
                        (chartObject, dataService) = ConvertBubbleScatter(
                            chart, plotTypeNullable.GetValueOrDefault());
                        break;
                    case Oak.Core.Chart.PlotType.Pie:
                    case Oak.Core.Chart.PlotType.Donut:
                        (chartObject, dataService) = ConvertPieDonut(
                            chart, plotTypeNullable.GetValueOrDefault());
                        break;
                    // Line, column, bar and area plot types all use the general path, which
                    // handles axes, data labels and series settings.
                    default:
                        (chartObject, dataService) = ConvertChart(chart, plotTypeNullable);
                        break;
                }
            }
            else
            {
                (chartObject, dataService) = ConvertChart(chart, plotTypeNullable);
            }

            // The placement runs after whichever path was taken, so every path's result is
            // positioned the same way.
            var plotArea = chart.PlotArea;
            var chartArea = chart.ChartArea;
            // Offsets add up from the slide to the inside of the plot area: a chart at 100 with a
            // chart area at 5 and an inner plot area at 20 gives a left of 125.
            var left = chart.Left + chartArea.Left + plotArea.InsideLeft;
            var top = chart.Top + chartArea.Top + plotArea.InsideTop;
            // Width and height are those of the inner plot area alone, so anything outside it,
            // such as the chart title or axis labels, is not included in the size.
            var width = plotArea.InsideWidth;
            var height = plotArea.InsideHeight;

            var positionDefinition = CustomPositionDefinition.Create(left, top, width, height);
            chartObject = chartObject.WithPosition(positionDefinition);
            return (chartObject, dataService);
        }

        /// <summary>
        /// Reduces each series to its chart type and applies the same combination rules that
        /// ConvertChart uses for xlCombination charts.
        /// </summary>
        public Oak.Core.Chart.PlotType GetCombinationChartPlotType(ImmutableList<ChartDataConverter.Series> series)
        {
            var seriesChartTypes = series.Select(x => x.SeriesChartType);
            return GetPlotTypeFromSeries(seriesChartTypes);
        }

        /// <summary>
        /// Throws NotSupportedException when no rule fits, for example when any series is a pie or
        /// a 100% stacked type, or when clustered and stacked series are mixed.
        /// </summary>
        public Oak.Core.Chart.PlotType GetPlotTypeFromSeries(IEnumerable<Office.Augmentation.ChartType> seriesChartTypes)
        {
            // Checks run from the strictest to the loosest, so a set of series that is all one
            // kind never ends up as a combination kind. All returns true on an empty sequence, so
            // no series yields ClusteredColumn.
            if (seriesChartTypes.All(x => IsSupportedClusteredColumnChartTypeForCombinationChart(x)))
            {
                return Oak.Core.Chart.PlotType.ClusteredColumn;
            }

            if (seriesChartTypes.All(x => IsSupportedClusteredBarChartTypeForCombinationChart(x)))
            {
                return Oak.Core.Chart.PlotType.ClusteredBar;
            }

            if (seriesChartTypes.All(x => IsSupportedStackedColumnChartTypeForCombinationChart(x)))
            {
                return Oak.Core.Chart.PlotType.StackedColumn;
            }

            if (seriesChartTypes.All(x => IsSupportedStackedBarChartTypeForCombinationChart(x)))
            {
                return Oak.Core.Chart.PlotType.StackedBar;
            }

            // Series that are all lines fail the four single-kind checks and land here, so a chart
            // with only lines becomes ClusteredColumnWithLine.
            if (seriesChartTypes.All(x => IsSupportedClusteredColumnChartTypeForCombinationChart(x) ||
                                          IsSupportedLineChartTypeForCombinationChart(x)))
            {
                return Oak.Core.Chart.PlotType.ClusteredColumnWithLine;
            }

            if (seriesChartTypes.All(x => IsSupportedClusteredBarChartTypeForCombinationChart(x) ||
                                          IsSupportedLineChartTypeForCombinationChart(x)))
            {
                return Oak.Core.Chart.PlotType.ClusteredBarWithLine;
            }

            if (seriesChartTypes.All(x => IsSupportedStackedColumnChartTypeForCombinationChart(x) ||
                                          IsSupportedLineChartTypeForCombinationChart(x)))
            {
                return Oak.Core.Chart.PlotType.StackedColumnWithLine;
            }

            if (seriesChartTypes.All(x => IsSupportedStackedBarChartTypeForCombinationChart(x) ||
                                          IsSupportedLineChartTypeForCombinationChart(x)))
            {
                return Oak.Core.Chart.PlotType.StackedBarWithLine;
            }

            if (seriesChartTypes.All(x => IsSupportedClusteredBarChartTypeForCombinationChart(x) ||
                                          IsSupportedLineChartTypeForCombinationChart(x)))
            {
                return Oak.Core.Chart.PlotType.ClusteredBarWithLine;
            }

            throw new NotSupportedException();
        }

        (ChartObject, IDataService) ConvertBubbleScatter(IChart chart,
                                                         Oak.Core.Chart.PlotType basePlotType)
        {
            // Bubble and scatter charts get no data-label update; only colors and axes are carried
            // over below.
            var colorSource = _colorSourceFactory.Create();
            var chartColorConverter = new ChartColorConverter(colorSource);
            var chartLabelsConverter = new ChartLabelsConverter(chartColorConverter);

            var chartCategoryAxisConverter = new ChartCategoryAxisConverter(chartLabelsConverter, chartColorConverter);
            var chartValueAxisConverter = new ChartValueAxisConverter(chartLabelsConverter, chartColorConverter);

            var axes = chart.Axes;
            // The value axis is optional here and is applied only if present; the category axis is
            // required and missing one throws.
            var primaryX = axes.GetAxis(AxisType.Value, AxisGroup.Primary);
            var primaryY = axes.GetAxis(AxisType.Category, AxisGroup.Primary);
            if (primaryY == null)
            {
                throw new NotSupportedException("Chart must have a category axis");
            }

            // The category axis's tick-label number format is passed into data extraction;
            // TickLabels may be null, giving a null format.
            var xAxisLabelFormat = primaryY.TickLabels?.NumberFormat;

            var dataServiceKey = _dataServiceKeyGenerator.GetNext();
            // Scatter data goes through GenerateRawDataScatter instead of GetChartDataPack, so no
            // data pack is kept for later series updates.
            var dataService =
                ChartDataConverter.GetDataService(ChartDataConverter.GenerateRawDataScatter(chart.SeriesCollection,
                                                                                            xAxisLabelFormat),
                dataServiceKey);

            var project = _projectPipeline.LastInput;
            var defaultColorScheme = _defaultColorSchemeResolver.GetDefaultMultiColorScheme(project);

            // The cast to ChartObject throws InvalidCastException if the template factory returns
            // another page object type.
            var ChartObject = (ChartObject)_chartObjectTemplateFactory.
                              Create(basePlotType, defaultColorScheme, dataService).
                              GetUniqueClone(_pageObjectUniqueCloner);

            // This check comes after the chart object is built; a non-readable data service fails
            // here and the built object is discarded.
            if (!(dataService.Data is IReadableData readableData))
            {
                throw new NotSupportedException("Charts can only be made from readable data");
            }

            var pipelineData = new PipelineData(readableData);
            // One snapshot of the template's structure, taken against the new data, is what the
            // color update reads.
            var snapShot = ChartObject.Structure.GetSnapshot(pipelineData);
            ChartObject = chartColorConverter.UpdateChartColors(chart, ChartObject, snapShot);
            ChartObject = chartCategoryAxisConverter.UpdateChartAxis(primaryY,
                                                                     ChartObject,
                                                                     _plotPreferenceConfiguration);

            if (primaryX != null)
            {
                // Scatter charts put their single value axis on the left; there is no secondary
                // axis here.
                ChartObject = chartValueAxisConverter.UpdateValueAxis(primaryX,
                                                                      ChartObject,
                                                                      _plotPreferenceConfiguration,
                                                                      Position.Left);
            }

            return (ChartObject, dataService);
        }

        (ChartObject, IDataService) ConvertChart(IChart chart, Oak.Core.Chart.PlotType? gruntPlotType)
        {
            var colorSource = _colorSourceFactory.Create();
            var chartColorConverter = new ChartColorConverter(colorSource);
            var chartLabelsConverter = new ChartLabelsConverter(chartColorConverter);

            var chartCategoryAxisConverter = new ChartCategoryAxisConverter(chartLabelsConverter, chartColorConverter);
            var chartValueAxisConverter = new ChartValueAxisConverter(chartLabelsConverter, chartColorConverter);

            var axes = chart.Axes;
            var primaryX = axes.GetAxis(AxisType.Value, AxisGroup.Primary);
            // Both value axes are read; secondaryX is null on charts with no secondary axis group.
            var secondaryX = axes.GetAxis(AxisType.Value, AxisGroup.Secondary);
            var primaryY = axes.GetAxis(AxisType.Category, AxisGroup.Primary);
            if (primaryY == null)
            {
                throw new NotSupportedException("Chart must have a category axis");
            }

            var xAxisLabelFormat = primaryY.TickLabels?.NumberFormat;

            // The data pack is kept beyond the data service because its per-series chart types and
            // axis groups drive UpdateSeriesType and UpdateSeriesValueAxisAffinity below.
            var chartDataPack = ChartDataConverter.GetChartDataPack(chart.SeriesCollection, xAxisLabelFormat);
            var dataServiceKey = _dataServiceKeyGenerator.GetNext();
            var dataService = ChartDataConverter.GetDataService(chartDataPack, dataServiceKey);

            var project = _projectPipeline.LastInput;
            var defaultColorScheme = _defaultColorSchemeResolver.GetDefaultMultiColorScheme(project);
            var plotType = gruntPlotType == null
                               ? GetPlotTypeFromSeries(chart.SeriesCollection.Select(x => x.ChartType).Memoize())
                               : gruntPlotType.Value;
            var ChartObject = (ChartObject)_chartObjectTemplateFactory.
                              Create(plotType, defaultColorScheme, dataService).
                              GetUniqueClone(_pageObjectUniqueCloner);

            if (!(dataService.Data is IReadableData readableData))
            {
                throw new NotSupportedException("Charts can only be made from readable data");
            }

            var pipelineData = new PipelineData(readableData);
            // The snapshot reflects the template as built, before any update; labels, colors and
            // series types all read this same snapshot.
            var snapShot = ChartObject.Structure.GetSnapshot(pipelineData);
            ChartObject = chartLabelsConverter.UpdateDataLabels(chart, ChartObject, snapShot);
            ChartObject = chartColorConverter.UpdateChartColors(chart, ChartObject, snapShot);
            ChartObject = chartCategoryAxisConverter.UpdateChartAxis(primaryY,
                                                                     ChartObject,
                                                                     _plotPreferenceConfiguration);

            // Bar plots lay their value axes horizontally, so primary and secondary value axes go
            // to Bottom and Top instead of Left and Right; for example ClusteredBarWithLine uses
            // Bottom and Top.
            var useUpDownLabels = IsUpDownAxisPlotType(plotType);
            ChartObject = chartValueAxisConverter.UpdateValueAxis(primaryX, ChartObject,
                                                                  _plotPreferenceConfiguration,
                                                                  useUpDownLabels ? Position.Bottom : Position.Left
            );
            ChartObject = chartValueAxisConverter.UpdateValueAxis(
                secondaryX,
                ChartObject,
                _plotPreferenceConfiguration,
                useUpDownLabels ? Position.Top : Position.Right);

            // Runs before the affinity updates because it replaces every series with one rebuilt
            // from the earlier snapshot, which would drop any ValueAxisKey set before it.
            ChartObject = UpdateSeriesType(chartDataPack, ChartObject, snapShot);

            // The positions here must match those given to UpdateValueAxis above, since the axis
            // key is looked up by position.
            ChartObject = UpdateSeriesValueAxisAffinity(
                chartDataPack,
                ChartObject,
                useUpDownLabels ? Position.Bottom : Position.Left,
                AxisGroup.Primary);

            ChartObject = UpdateSeriesValueAxisAffinity(
                chartDataPack,
                ChartObject,
                useUpDownLabels ? Position.Top : Position.Right,
                AxisGroup.Secondary);

            return (ChartObject, dataService);
        }

        (ChartObject, IDataService) ConvertPieDonut(IChart chart,
                                                    Oak.Core.Chart.PlotType basePlotType)
        {
            var colorSource = _colorSourceFactory.Create();
            var chartColorConverter = new ChartColorConverter(colorSource);
            var chartLabelsConverter = new ChartLabelsConverter(chartColorConverter);

            // Pie and donut data is extracted with no number format and passed through
            // InvertDataPack before the data service is made.
            var chartDataPack = ChartDataConverter.InvertDataPack(
                ChartDataConverter.GetChartDataPack(chart.SeriesCollection, null));
            var dataServiceKey = _dataServiceKeyGenerator.GetNext();
            var dataService = ChartDataConverter.GetDataService(chartDataPack, dataServiceKey);

            var project = _projectPipeline.LastInput;
            var defaultColorScheme = _defaultColorSchemeResolver.GetDefaultMultiColorScheme(project);
            // Pie and donut charts get no axis or series-type updates; only labels and colors come
            // from the source chart.
            var ChartObject = (ChartObject)_chartObjectTemplateFactory.
                              Create(basePlotType, defaultColorScheme, dataService).
                              GetUniqueClone(_pageObjectUniqueCloner);

            if (!(dataService.Data is IReadableData readableData))
            {
                throw new NotSupportedException("Charts can only be made from readable data");
            }

            var pipelineData = new PipelineData(readableData);
            var snapShot = ChartObject.Structure.GetSnapshot(pipelineData);
            // Labels are applied before colors, and both read the same snapshot taken from the
            // template.
            ChartObject = chartLabelsConverter.UpdateTastyLabels(chart, ChartObject, snapShot);
            ChartObject = chartColorConverter.UpdateTastyColors(chart, ChartObject, snapShot);

            return (ChartObject, dataService);
        }

        /// <summary>
        /// Returns null only for xlCombination; any type not listed throws
        /// InvalidOperationException, so no unknown chart reaches a conversion path.
        /// </summary>
        Oak.Core.Chart.PlotType? GetPlotType(Office.Augmentation.ChartType chartType)
        {
            switch (chartType)
            {
                // No case returns Bubble, so the Bubble branch in Convert is not reached through
                // this method.
                case Office.Augmentation.ChartType.xlXYScatter:
                    return Oak.Core.Chart.PlotType.Scatter;
                case Office.Augmentation.ChartType.xlDoughnut:
                case Office.Augmentation.ChartType.xlDoughnutExploded:
                    return Oak.Core.Chart.PlotType.Donut;
                case Office.Augmentation.ChartType.xlCombination:
                    return null;
                case Office.Augmentation.ChartType.xlPie:
                case Office.Augmentation.ChartType.xlPieExploded:
                case Office.Augmentation.ChartType.xlPie3DEffect:
                case Office.Augmentation.ChartType.xlPieExploded3DEffect:
                    return Oak.Core.Chart.PlotType.Pie;
                case Office.Augmentation.ChartType.xlLine:
                case Office.Augmentation.ChartType.xlLineMarkers:
                case Office.Augmentation.ChartType.xlLine3DEffect:
                    return Oak.Core.Chart.PlotType.LinePlot;
                case Office.Augmentation.ChartType.xlColumnClustered:
                case Office.Augmentation.ChartType.xlColumnClustered3DEffect:
                case Office.Augmentation.ChartType.xlColumn:
                    return Oak.Core.Chart.PlotType.ClusteredColumn;
                case Office.Augmentation.ChartType.xlColumnStacked:
                case Office.Augmentation.ChartType.xlColumnStacked3DEffect:
                    return Oak.Core.Chart.PlotType.StackedColumn;
                case Office.Augmentation.ChartType.xlColumnStacked100:
                case Office.Augmentation.ChartType.xlColumnStacked100_3DEffect:
                    return Oak.Core.Chart.PlotType.Stacked100Column;
                case Office.Augmentation.ChartType.xlBarClustered:
                case Office.Augmentation.ChartType.xlBarClustered3DEffect:
                    return Oak.Core.Chart.PlotType.ClusteredBar;
                case Office.Augmentation.ChartType.xlBarStacked:
                case Office.Augmentation.ChartType.xlBarStacked3DEffect:
                    return Oak.Core.Chart.PlotType.StackedBar;
                case Office.Augmentation.ChartType.xlBarStacked100:
                case Office.Augmentation.ChartType.xlBarStacked100_3DEffect:
                    return Oak.Core.Chart.PlotType.Stacked100Bar;
                case Office.Augmentation.ChartType.xlAreaStacked:
                case Office.Augmentation.ChartType.xlAreaStacked3DEffect:
                    return Oak.Core.Chart.PlotType.StackedArea;
                case Office.Augmentation.ChartType.xlAreaStacked100:
                case Office.Augmentation.ChartType.xlAreaStacked100_3DEffect:
                    return Oak.Core.Chart.PlotType.Stacked100Area;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Covers plain, marker and 3D-effect lines; both combination checks and UpdateSeriesType
        /// use this to spot line series.
        /// </summary>
        bool IsLine(Office.Augmentation.ChartType chartType)
        {
            return chartType == Office.Augmentation.ChartType.xlLine ||
                   chartType == Office.Augmentation.ChartType.xlLine3DEffect ||
                   chartType == Office.Augmentation.ChartType.xlLineMarkers;
        }

        bool IsSupportedClusteredBarChartTypeForCombinationChart(Office.Augmentation.ChartType chartType) =>
            chartType == Office.Augmentation.ChartType.xlBarClustered ||
            chartType == Office.Augmentation.ChartType.xlBarClustered3DEffect;

        bool IsSupportedClusteredColumnChartTypeForCombinationChart(Office.Augmentation.ChartType chartType) =>
            chartType == Office.Augmentation.ChartType.xlColumnClustered ||
            chartType == Office.Augmentation.ChartType.xlColumnClustered3DEffect;

        bool IsSupportedLineChartTypeForCombinationChart(Office.Augmentation.ChartType chartType) =>
            IsLine(chartType);

        bool IsSupportedStackedBarChartTypeForCombinationChart(Office.Augmentation.ChartType chartType) =>
            chartType == Office.Augmentation.ChartType.xlBarStacked ||
            chartType == Office.Augmentation.ChartType.xlBarStacked3DEffect;

        bool IsSupportedStackedColumnChartTypeForCombinationChart(Office.Augmentation.ChartType chartType) =>
            chartType == Office.Augmentation.ChartType.xlColumnStacked ||
            chartType == Office.Augmentation.ChartType.xlColumnStacked3DEffect;

        /// <summary>
        /// Lists the bar plot types whose value axes run horizontally; ConvertChart uses this to
        /// choose Bottom and Top positions.
        /// </summary>
        bool IsUpDownAxisPlotType(Oak.Core.Chart.PlotType plotType)
        {
            switch (plotType)
            {
                case Oak.Core.Chart.PlotType.ClusteredBar:
                case Oak.Core.Chart.PlotType.ClusteredBarWithLine:
                case Oak.Core.Chart.PlotType.StackedBar:
                case Oak.Core.Chart.PlotType.StackedBarWithLine:
                case Oak.Core.Chart.PlotType.Stacked100Bar:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Pairs snapshot series with data pack series by index; if the counts differ, the chart
        /// object is returned unchanged rather than guessing a pairing.
        /// </summary>
        ChartObject UpdateSeriesType(ChartDataConverter.ChartDataPack chartDataPack,
                                     ChartObject chartObject,
                                     ChartStructure.Snapshot snapshot)
        {
            var seriesStructure = snapshot.PlotDefinition.Series;

            var seriesDataCollection = chartDataPack.Series;
            if (seriesStructure.Items.Length != seriesDataCollection.Count)
            {
                return chartObject;
            }

            var seriesDefinitionCollection = seriesStructure.Items;

            for (var i = 0; i < seriesStructure.Items.Length; i++)
            {
                // Every series is first reset to default settings, so settings left from the
                // template do not survive; line series are then switched to combine-as-line.
                var seriesDefinition = seriesStructure.Items[i].WithSettings(
                    Oak.Core.Chart.DefaultPlotSeriesSettings.Create());

                // Example: data series of [column, line, column] leave indices 0 and 2 at defaults
                // and give index 1 the combine-as-line settings.
                if (IsLine(seriesDataCollection[i].SeriesChartType))
                {
                    seriesDefinition =
                        seriesDefinition.WithSettings(Oak.Core.Chart.CombineAsLinePlotSeriesSettings.Create());
                }

                seriesDefinitionCollection = seriesDefinitionCollection.SetItem(i, seriesDefinition);
            }

            // The snapshot's series are baked back into the stored series definitions.
            return
                seriesDefinitionCollection.Select(series => series.Bake()).ToImmutableArray().
                                           Pipe(chartObject.Structure.WithSeries).
                                           Pipe(chartObject.WithStructure);
        }

        /// <summary>
        /// Links series to the value axis at the given position by writing that axis's key into
        /// each series whose axis group matches.
        /// </summary>
        ChartObject UpdateSeriesValueAxisAffinity(ChartDataConverter.ChartDataPack chartDataPack,
                                                  ChartObject chartObject,
                                                  Position position,
                                                  AxisGroup axisGroup)
        {
            var valueAxisSettings =
                chartObject.Structure.PlotDefinition.ValueAxisSettings.Where(x => x.Position == position).
                            FirstOrDefault();
            // With no value axis at that position, for example the secondary position on a chart
            // with one value axis, nothing changes.
            if (valueAxisSettings == null)
            {
                return chartObject;
            }

            var matchingValueAxisKey = valueAxisSettings.Key;

            // The index is the series' position in the data pack, which is assumed to line up with
            // the position in the structure's series.
            var selectedSeriesIndicies = chartDataPack.Series.Select((Sery, Index) => (series: Sery, index: Index)).
                                                       Where(x => x.series.AxisAffinity == axisGroup);

            var seriesDefinitionCollection = chartObject.Structure.Series;
            foreach (var seriesTuple in selectedSeriesIndicies)
            {
                var index = seriesTuple.index;
                // Indices past the end of the structure's series are skipped instead of throwing.
                if (index >= 0 && index < seriesDefinitionCollection.Length)
                {
                    var seriesDefinition = seriesDefinitionCollection[index] with { ValueAxisKey = matchingValueAxisKey };
                    seriesDefinitionCollection = seriesDefinitionCollection.SetItem(index, seriesDefinition);
                }
            }

            // Series outside the given axis group keep whatever ValueAxisKey they already had.
            return
                seriesDefinitionCollection.Pipe(chartObject.Structure.WithSeries).
                                           Pipe(chartObject.WithStructure);
        }
    }
}
