/*
 * Converts a chart from a spreadsheet-style chart model into a presentation ChartObject and the
 * embedded data service that feeds it. Convert picks a path by chart type. Plain charts map their
 * type straight to a plot type. Combination charts derive one base plot type from their series
 * types and then mark line series. Both paths read series values, names and label flags into a
 * ChartDataPack, lay them out as a grid of content cells wrapped in a newly keyed embedded data
 * service, clone a template built from the plot type, the default color scheme and that service,
 * and apply all-or-nothing value labels.
 */
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Data.Primitives;
using Dratanor.Data.Readers.Excel;
using Dratanor.Excel.Augmentation;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Office.Augmentation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Services;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Converters
{
    /// <summary>
    /// Holds only the injected services. Each conversion draws a new data service key from the key
    /// generator, so every returned chart gets its own data service.
    /// </summary>
    public sealed class ChartConverter : IChartConverter
    {
        #region Constructors

        /// <summary>
        /// A null factory, cloner or key generator throws ArgumentNullException here rather than on
        /// first use.
        /// </summary>
        public ChartConverter(
            IChartObjectTemplateFactory chartObjectTemplateFactory,
            IUniqueCloner<IPageObject> pageObjectUniqueCloner,
            IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator,
            IDefaultColorSchemeResolver defaultColorSchemeResolver)
        {
            _chartObjectTemplateFactory = chartObjectTemplateFactory ?? throw new ArgumentNullException(nameof(chartObjectTemplateFactory));
            _pageObjectUniqueCloner = pageObjectUniqueCloner ?? throw new ArgumentNullException(nameof(pageObjectUniqueCloner));
            _dataServiceKeyGenerator = dataServiceKeyGenerator ?? throw new ArgumentNullException(nameof(dataServiceKeyGenerator));
            _defaultColorSchemeResolver = defaultColorSchemeResolver;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called before EnableSeriesLabelsProcess so labels start from off, whatever the template
        /// produced.
        /// </summary>
        private IPlotDefinition ClearSeriesLabels(IPlotDefinition plotDefinition)
        {
            return new DisableSeriesLabelsProcess()
                .Resolve(plotDefinition);
        }

        /// <summary>
        /// The order of steps matters: the data service has to exist before the template is built,
        /// because the factory takes it, and labels are changed on the clone, not on the template.
        /// An unmapped chart type throws in GetPlotType before any series data is read.
        /// </summary>
        private (ChartObject, IDataService) ConvertChart(IChart chart, ISession session, ChartType chartType)
        {
            var plotType = GetPlotType(chartType);
            var chartData = GetChartDataPack(chart);
            var dataService = GetDataService(chartData);

            // The default multi-color scheme comes from the project of the session pipeline's last
            // result.
            var project = session.Pipeline.LastResult.Project;
            var defaultColorScheme = _defaultColorSchemeResolver.GetDefaultMultiColorScheme(project);

            var chartObjectTemplate = _chartObjectTemplateFactory.Create(plotType, defaultColorScheme, dataService);
            // The cast to ChartObject throws InvalidCastException if the clone is any other page
            // object type.
            var chartObject = (ChartObject)chartObjectTemplate
                .GetUniqueClone(_pageObjectUniqueCloner);

            chartObject = UpdateSeriesLabels(chartData, chartObject);

            return (chartObject, dataService);
        }

        /// <summary>
        /// Differs from ConvertChart in two ways: it derives the plot type from the series' own
        /// types, and it marks line series after cloning.
        /// </summary>
        private (ChartObject, IDataService) ConvertCombinationChart(IChart chart, ISession session)
        {
            var chartData = GetChartDataPack(chart);

            var plotType = GetCombinationChartPlotType(chartData.Series);
            var dataService = GetDataService(chartData);

            var project = session.Pipeline.LastResult.Project;
            var defaultColorScheme = _defaultColorSchemeResolver.GetDefaultMultiColorScheme(project);

            var chartObjectTemplate = _chartObjectTemplateFactory.Create(plotType, defaultColorScheme, dataService);
            var chartObject = (ChartObject)chartObjectTemplate
                .GetUniqueClone(_pageObjectUniqueCloner);

            // A snapshot can only be taken over readable data, so any other data kind stops the
            // conversion here.
            if (!(dataService.Data is IReadableData readableData))
            {
                throw new NotSupportedException("Charts can only be made from readable data");
            }

            var pipelineData = new PipelineData(readableData);
            // The snapshot gives the series definitions resolved against the data, which
            // UpdateSeriesType pairs by index with chartData.Series.
            var snapshot = chartObject.Structure
                .GetSnapshot(pipelineData);

            // Series types are updated before labels, so the label step works on the structure
            // that already has the line settings.
            chartObject = UpdateSeriesType(chartData, chartObject, snapshot);
            chartObject = UpdateSeriesLabels(chartData, chartObject);

            return (chartObject, dataService);
        }

        /// <summary>
        /// Constant patterns such as -2146826281 match only a boxed int with exactly that value,
        /// and each maps to its fixed error text. An int not listed, or any other type such as
        /// decimal, falls through to the last arm and throws NotSupportedException. Null becomes
        /// the shared EmptyRun.Default instance, which ReadCategoryValues relies on.
        /// </summary>
        private ITextContent CreateContent(object value)
        {
            return value switch
            {
                null => EmptyRun.Default,
                -2146826281 => new TextRun("#DIV/0!", TextStyle.Empty),
                -2146826246 => new TextRun("#N/A", TextStyle.Empty),
                -2146826259 => new TextRun("#NAME?", TextStyle.Empty),
                -2146826288 => new TextRun("#NULL!", TextStyle.Empty),
                -2146826252 => new TextRun("#NUM!", TextStyle.Empty),
                -2146826265 => new TextRun("#REF!", TextStyle.Empty),
                -2146826273 => new TextRun("#VALUE!", TextStyle.Empty),
                -2146826238 => new TextRun("#CALC!", TextStyle.Empty),
                -2146826243 => new TextRun("#SPILL!", TextStyle.Empty),
                string text => ExcelDataParser.CreateTextContent(TextStyle.Empty, text),
                double number => new NumberRun(
                        new Number(number, CompositeNumberFormat.Default),
                        TextStyle.Empty),
                bool boolean => new BooleanRun(boolean, TextStyle.Empty),
                _ => throw new NotSupportedException($"The value type '{value.GetType()} is currently not supported")
            };
        }

        /// <summary>
        /// Describes the grid as spans starting at 1 with no excluded spans: categoryCount columns
        /// and seriesCount rows. The caller passes counts that already include the header cell.
        /// </summary>
        private EmbeddedData CreateEmbeddedData(RawData<ContentCell>.Builder builder, int categoryCount, int seriesCount)
        {
            var columnSpan = new ConstrainedColumnSpan(
                new ExcelSpan(1, categoryCount),
                ImmutableArray<ExcelSpan>.Empty);

            var rowSpan = new ConstrainedRowSpan(
                new ExcelSpan(1, seriesCount),
                ImmutableArray<ExcelSpan>.Empty);

            const ReferenceStyle referenceStyle = ReferenceStyle.A1;
            var mapping = new RelativeDataKeyMappingStrategy();
            var columnDimensions = mapping.CreateColumnDefinitions(columnSpan, referenceStyle);
            var rowDimensions = mapping.CreateRowDefinitions(rowSpan, referenceStyle);
            // The data is stored densely and stamped with the current UTC time.
            IData data = new ExternalData(builder
                .ToImmutable(columnDimensions, rowDimensions)
                .ToDenseDataStorage(), DateTime.UtcNow);

            var embeddedData = data.ToEmbeddedData();
            return embeddedData;
        }

        /// <summary>
        /// The checks run in a fixed order, and the first match wins. For example, series types
        /// [xlLine, xlColumnStacked, xlBarClustered] give Bar, because the clustered bar check runs
        /// first. A set holding only line types, or only other types, throws NotSupportedException.
        /// </summary>
        private PlotType GetBasePlotType(IEnumerable<ChartType> plotTypes)
        {
            if (plotTypes.Any(x => x == ChartType.xl3DBarClustered || x == ChartType.xlBarClustered))
            {
                return PlotType.Bar;
            }
            if (plotTypes.Any(x => x == ChartType.xl3DColumnClustered || x == ChartType.xlColumnClustered || x == ChartType.xlClusteredColumn))
            {
                return PlotType.Column;
            }
            if (plotTypes.Any(x => x == ChartType.xl3DBarStacked || x == ChartType.xlBarStacked))
            {
                return PlotType.BarStacked;
            }
            if (plotTypes.Any(x => x == ChartType.xl3DColumnStacked || x == ChartType.xlColumnStacked))
            {
                return PlotType.ColumnStacked;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// The category count is the length of the longest series that has values. For example,
        /// series of lengths 3 and 5 give 5.
        /// </summary>
        private ChartDataPack GetChartDataPack(IChart chart)
        {
            var seriesCollection = chart.SeriesCollection;
            var seriesCount = seriesCollection.Count;

            var series = ReadSeriesData(seriesCollection, seriesCount);
            // If no series has values, Max gets an empty sequence and throws
            // InvalidOperationException.
            var categoryCount = series
                .Max(x => x.Data.Length);
            var categoryNames = ReadCategoryValues(seriesCollection, seriesCount, categoryCount);

            return new ChartDataPack(series, categoryNames, seriesCount, categoryCount);
        }

        private PlotType GetCombinationChartPlotType(ImmutableList<Series> series)
        {
            var plotTypes = series
                .Select(x => x.SeriesChartType);

            return GetBasePlotType(plotTypes);
        }

        /// <summary>
        /// Builds a grid with the categories on the first index and the series on the second. The
        /// corner cell is empty, series names fill index 0 of the first dimension, and category
        /// names fill index 0 of the second. For example, 2 series and 3 categories give a 4 by 3
        /// builder.
        /// </summary>
        private IDataService GetDataService(ChartDataPack chartData)
        {
            var categoryCount = chartData.CategoryCount;
            var seriesCount = chartData.SeriesCount;
            var builder = new RawData<ContentCell>.Builder(categoryCount + 1, seriesCount + 1);
            builder[0, 0] = new ContentCell(EmptyRun.Default, InteriorStyle.Empty);

            PopulateSeries(builder, chartData.Series, categoryCount);
            // Category names longer than the category count are cut to fit. A shorter list leaves
            // the rest of its header cells unwritten here.
            PopulateCategoryNames(builder, chartData.CategoryNames.Take(categoryCount).ToArray());

            var key = _dataServiceKeyGenerator.GetNext();
            var embeddedData = CreateEmbeddedData(builder, categoryCount + 1, seriesCount + 1);
            var dataService = EmbeddedDataService.Create(key, embeddedData);
            return dataService;
        }

        /// <summary>
        /// Yields one flag per data label, taken from its ShowValue. The number of flags follows
        /// the label collection, not the number of data points.
        /// </summary>
        private IEnumerable<bool> GetLabelVisibility(IDataLabelCollection dataLabelCollection)
        {
            for (int i = 0; i < dataLabelCollection.Count; i++)
            {
                yield return dataLabelCollection[i].ShowValue;

            }
        }

        /// <summary>
        /// When a series has no points or no labels, this gives one false per point. For example, 4
        /// points and 0 labels give four falses, and 0 points give an empty sequence.
        /// </summary>
        private IEnumerable<bool> GetLabelVisibility(ITextContent[] data, IDataLabelCollection dataLabelCollection)
        {
            if (data.Any() && dataLabelCollection.Count > 0)
            {
                return GetLabelVisibility(dataLabelCollection);
            }
            else
            {
                return Enumerable.Repeat(false, data.Length);
            }
        }

        /// <summary>
        /// Covers only the column, bar, line and stacked area families, and treats the 3D variants
        /// like their flat ones. Any other type, including xlCombination, throws
        /// InvalidOperationException.
        /// </summary>
        private PlotType GetPlotType(ChartType chartType)
        {
            return chartType switch
            {
                ChartType.xlColumnClustered or ChartType.xl3DColumnClustered or ChartType.xlClusteredColumn => PlotType.Column,
                ChartType.xlColumnStacked or ChartType.xl3DColumnStacked => PlotType.ColumnStacked,
                ChartType.xlColumnStacked100 or ChartType.xl3DColumnStacked100 => PlotType.ColumnStacked100,
                ChartType.xlBarClustered or ChartType.xl3DBarClustered => PlotType.Bar,
                ChartType.xlBarStacked or ChartType.xl3DBarStacked => PlotType.BarStacked,
                ChartType.xlBarStacked100 or ChartType.xl3DBarStacked100 => PlotType.BarStacked100,
                ChartType.xlLine or ChartType.xlLineMarkers or ChartType.xl3DLine => PlotType.Line,
                ChartType.xlAreaStacked or ChartType.xl3DAreaStacked => PlotType.AreaStacked,
                ChartType.xlAreaStacked100 or ChartType.xl3DAreaStacked100 => PlotType.AreaStacked100,
                _ => throw new InvalidOperationException()
            };
        }

        /// <summary>
        /// Used only on combination charts, to decide which series get the combine-as-line
        /// settings.
        /// </summary>
        private static bool IsLine(ChartType chartType)
        {
            return chartType == ChartType.xlLine
                || chartType == ChartType.xl3DLine
                || chartType == ChartType.xlLineMarkers;
        }

        /// <summary>
        /// Writes at index 0 of the second dimension, one entry per category, below the empty
        /// corner cell.
        /// </summary>
        private void PopulateCategoryNames(RawData<ContentCell>.Builder builder, ITextContent[] categoryNames)
        {
            for (int i = 0; i < categoryNames.Length; i++)
            {
                builder[i + 1, 0] = new ContentCell(categoryNames[i], InteriorStyle.Empty);
            }
        }

        /// <summary>
        /// Each series takes the next slot of the second dimension in list order. Its name goes at
        /// index 0 of the first dimension.
        /// </summary>
        private void PopulateSeries(RawData<ContentCell>.Builder builder, ImmutableList<Series> series, int categoryCount)
        {
            for (int i = 0; i < series.Count; i++)
            {
                var s = series[i];
                builder[0, i + 1] = new ContentCell(s.Name, InteriorStyle.Empty);

                for (int j = 0; j < categoryCount; j++)
                {
                    // Writes categoryCount cells below that series' name, empty past the end of a
                    // shorter series.
                    builder[j + 1, i + 1] = new ContentCell(j < s.Data.Length ? s.Data[j] : EmptyRun.Default, InteriorStyle.Empty);
                }
            }
        }

        /// <summary>
        /// Takes the category labels from the first series whose XValues exist and are not all
        /// empty. If no series has such values, it falls back to categoryCount empty runs.
        /// </summary>
        private ITextContent[] ReadCategoryValues(ISeriesCollection seriesCollection, int seriesCount, int categoryCount)
        {
            for (var i = 0; i < seriesCount; i++)
            {
                var series = seriesCollection[i];
                var values = series.XValues;
                if (values.HasValue)
                {
                    var content = values.Value.Select(CreateContent);
                    // This is a reference comparison with EmptyRun.Default. It holds for nulls
                    // because CreateContent returns that shared instance for null.
                    if (!content.All(x => x == EmptyRun.Default))
                    {
                        return content
                            .ToArray();
                    }
                }
            }

            return Enumerable.Repeat(EmptyRun.Default, categoryCount)
                .ToArray();
        }

        /// <summary>
        /// Series without values are skipped, so the list can be shorter than the collection, and
        /// later indices shift down.
        /// </summary>
        private ImmutableList<Series> ReadSeriesData(ISeriesCollection seriesCollection, int seriesCount)
        {
            var seriesBuilder = ImmutableList.CreateBuilder<Series>();
            for (var index = 0; index < seriesCount; index++)
            {
                var iSeries = seriesCollection[index];
                var values = iSeries.Values;
                if (!values.HasValue)
                {
                    continue;
                }

                var data = values.Value
                    .Select(CreateContent)
                    .ToArray();

                // The series name is parsed like any text cell. The label flags come from the
                // series' data labels, and the series keeps its own chart type for combination
                // handling.
                var series = new Series(
                        data,
                        ExcelDataParser.CreateTextContent(TextStyle.Empty, iSeries.Name),
                        GetLabelVisibility(data, iSeries.DataLabels)
                            .ToArray(),
                        iSeries.ChartType);
                seriesBuilder.Add(series);
            }

            return seriesBuilder
                .ToImmutable();
        }

        /// <summary>
        /// Rebuilds the chart with a plot definition whose labels were first cleared and then
        /// possibly re-enabled.
        /// </summary>
        private ChartObject UpdateSeriesLabels(ChartDataPack chartDataPack, ChartObject chartObject)
        {
            var plotDefinition = chartObject
                .Structure
                .PlotDefinition;

            plotDefinition = ClearSeriesLabels(plotDefinition);
            plotDefinition = UpdateSeriesLabels(plotDefinition, chartDataPack);

            return chartObject.
                Structure
                .WithPlotDefinition(plotDefinition)
                .Pipe(chartObject.WithStructure);
        }

        private IPlotDefinition UpdateSeriesLabels(IPlotDefinition plotDefinition, ChartDataPack chartDataPack)
        {
            // Labels are all or nothing. They turn on only when every flag of every series is
            // true. A single false anywhere leaves them cleared. A series with an empty flag array
            // counts as all true.
            if (chartDataPack.Series.All(x => x.LabelVisible.All(y => y)))
            {
                return new EnableSeriesLabelsProcess()
                    .Resolve(plotDefinition);
            }
            else
            {
                return plotDefinition;
            }
        }

        /// <summary>
        /// Sets line series of a combination chart to plot as lines, leaving every other series
        /// definition as it was.
        /// </summary>
        private ChartObject UpdateSeriesType(ChartDataPack chartDataPack, ChartObject chartObject, ChartStructure.Snapshot snapshot)
        {
            var currentSeriesStructure = snapshot.PlotDefinition.Series;
            var series = chartDataPack.Series;

            // If the counts differ, the index pairing would be unreliable, so the chart is
            // returned unchanged.
            if (currentSeriesStructure.Items.Length != series.Count)
            {
                return chartObject;
            }

            var newItems = currentSeriesStructure.Items;
            for (int i = 0; i < currentSeriesStructure.Items.Length; i++)
            {
                if (IsLine(series[i].SeriesChartType))
                {
                    var seriesDefinition = currentSeriesStructure.Items[i];
                    // Replace swaps the first element equal to seriesDefinition in the current
                    // array.
                    var updatedSeriesDefinition = seriesDefinition.WithSettings(CombineAsLinePlotSeriesSettings.Create());
                    newItems = newItems
                        .Replace(seriesDefinition, updatedSeriesDefinition);
                }
            }

            return newItems
                .Pipe(chartObject.Structure.WithSeries)
                .Pipe(chartObject.WithStructure);
        }

        /// <summary>
        /// Null chart throws ArgumentNullException. xlCombination takes the combination path, and
        /// every other type goes through GetPlotType.
        /// </summary>
        public (ChartObject Chart, IDataService DataService) Convert(IChart chart, ISession session)
        {
            if (chart is null)
            {
                throw new ArgumentNullException(nameof(chart));
            }

            var chartType = chart.ChartType;
            var (chartObject, dataService) = (chartType == ChartType.xlCombination)
                ? ConvertCombinationChart(chart, session)
                : ConvertChart(chart, session, chartType);

            var plotArea = chart.PlotArea;
            // The position offsets the plot area by the chart's own origin. For example, a chart
            // at Left 100 with its plot area at Left 20 is placed at x 120. Width and height come
            // from the plot area alone.
            var x = chart.Left + plotArea.Left;
            var y = chart.Top + plotArea.Top;
            var width = plotArea.Width;
            var height = plotArea.Height;
            IPositionDefinition position = CustomPositionDefinition.Create(x, y, width, height);
            chartObject = chartObject.WithPosition(position);
            return (chartObject, dataService);
        }

        #endregion

        #region Fields

        private readonly IChartObjectTemplateFactory _chartObjectTemplateFactory;
        private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
        private readonly IDefaultColorSchemeResolver _defaultColorSchemeResolver;
        private readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;

        #endregion

        #region Nested classes

        /// <summary>
        /// Carries what was read from one chart. SeriesCount is the collection's count, while
        /// Series holds only series with values, so the two can differ.
        /// </summary>
        private class ChartDataPack
        {
            #region Constructors

            public ChartDataPack(ImmutableList<Series> series, ITextContent[] categoryNames, int seriesCount, int categoryCount)
            {
                Series = series;
                CategoryNames = categoryNames;
                CategoryCount = categoryCount;
                SeriesCount = seriesCount;
            }

            #endregion

            #region Properties

            public int CategoryCount { get; }

            public ITextContent[] CategoryNames { get; }

            public int SeriesCount { get; }

            public ImmutableList<Series> Series { get; }

            #endregion
        }

        /// <summary>
        /// One series as read: its point contents, its parsed name, one label flag per data label
        /// or per point, and its own chart type.
        /// </summary>
        private class Series
        {
            #region Constructors

            public Series(ITextContent[] data, ITextContent name, bool[] labelVisible, ChartType chartType)
            {
                Data = data;
                Name = name;
                LabelVisible = labelVisible;
                SeriesChartType = chartType;
            }

            #endregion

            #region Properties

            public ITextContent[] Data { get; set; }

            public bool[] LabelVisible { get; set; }

            public ITextContent Name { get; set; }

            public ChartType SeriesChartType { get; set; }

            #endregion
        }

        #endregion
    }
}
