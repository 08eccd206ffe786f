/*
 * Builds chart objects for a plot type and turns converted chart results back into chart
 * structures. Create gets the plot type's default plot definition and wraps the data service's
 * data, with the page object's own data over it, into pipeline data. Both pass through
 * CreateChartObject, which picks the series direction, auto-configures combined series, applies
 * static styles and sets localization before building the chart. The result gets the data source
 * key and is upgraded before it becomes a template. Convert goes the other way: it rebuilds the
 * plot definition for the plot type and resets the settings of the result's baked series according
 * to the plot type's group.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Theming;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Upgrades;

namespace Dratanor.Oak.Core.Services
{
    public class ChartObjectTemplateFactory : IChartObjectTemplateFactory, IChartObjectConverterFactory
    {
        private readonly IPlotDefinitionFactory _plotDefinitionFactory;

        private readonly ICombinedPlotSeriesConfigurationService _combinedPlotSeriesConfigurationService;

        private readonly IRuntimeConfiguration _runtimeConfiguration;

        private readonly IPageObjectUpgrader _pageObjectUpgrader;

        private readonly IPlotDefinitionStyleAnalyzer _styleAnalyzer;

        private readonly IChartStructureDirectionAnalyzer _directionAnalyzer;

        private readonly ILanguageProvider _languageProvider;

        private readonly IPlotPreferenceConfiguration _plotPreferences;

        public ChartObjectTemplateFactory(
            IPlotDefinitionFactory PlotDefinitionFactory,
            ICombinedPlotSeriesConfigurationService CombinedPlotSeriesConfigurationService,
            IRuntimeConfiguration RuntimeConfiguration,
            IPageObjectUpgrader PageObjectUpgrader,
            IPlotDefinitionStyleAnalyzer StyleAnalyzer,
            IChartStructureDirectionAnalyzer DirectionAnalyzer,
            ILanguageProvider LanguageProvider,
            IPlotPreferenceConfiguration PlotPreferences)
        {
            _plotDefinitionFactory = PlotDefinitionFactory;
            _combinedPlotSeriesConfigurationService = CombinedPlotSeriesConfigurationService;
            _runtimeConfiguration = RuntimeConfiguration;
            _pageObjectUpgrader = PageObjectUpgrader;
            _styleAnalyzer = StyleAnalyzer;
            _directionAnalyzer = DirectionAnalyzer;
            _languageProvider = LanguageProvider;
            _plotPreferences = PlotPreferences;
        }
        /// <summary>
        /// Only plot definitions that implement IStaticStylePlotDefinition are restyled, with the
        /// analyzer given the series direction and the pipeline data. Any other definition leaves
        /// the structure as it came.
        /// </summary>
        private ChartStructure ApplyStaticStyles(ChartStructure chartStructure, DimensionDirection seriesDirection, PipelineData data)
        {
            if (chartStructure.PlotDefinition is not IStaticStylePlotDefinition plotDefinition)
            {
                return chartStructure;
            }

            plotDefinition = _styleAnalyzer.ApplyStyle(plotDefinition, seriesDirection, data);

            return chartStructure.WithPlotDefinition(plotDefinition);
        }

        private ChartStructure AutoConfigureCombinedSeries(ChartStructure chartStructure, PipelineData pipelineData)
        {
            // The series the service returns replace the structure's series through WithSeries.
            var autoSeries = _combinedPlotSeriesConfigurationService.AutoConfigureSecondarySeriesForCombinedPlot(chartStructure, pipelineData);
            chartStructure = chartStructure.WithSeries(autoSeries);
            return chartStructure;
        }

        private ChartObject CreateChartObject(IPlotDefinition plotDefinition, PlotType plotType, PipelineData pipelineData, ChartLegendPosition legendPosition)
        {
            // The direction is worked out once here and used both to create the structure and,
            // further down, to apply static styles.
            var seriesDirection = _directionAnalyzer.Analyze(plotDefinition, pipelineData);
            var chartStructure = ChartStructure.Create(plotDefinition, seriesDirection);
            
            // Auto configure series if combined plot type
            if (plotType.IsCombined())
            {
                chartStructure = AutoConfigureCombinedSeries(chartStructure, pipelineData);
            }

            // Add style if necessary
            chartStructure = ApplyStaticStyles(chartStructure, seriesDirection, pipelineData);

            // Localization starts from the runtime's default culture. When the provider returns a
            // document language, that language replaces the culture's language; a null language
            // keeps the culture's own.
            var localization = LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture);
            var language = _languageProvider.GetDocumentLanguage();
            if (language != null)
            {
                localization = localization.WithLanguage(language);
            }

            // Create chart object
            ChartObject chartObject = ChartObject.Create(PageObjectKey.Empty, chartStructure, localization, !_plotPreferences.FixedChartArea, legendPosition);

            // The returned object carries PageObjectKey.Empty as its key and gets the negated
            // FixedChartArea preference as its fourth argument.
            return chartObject;
        }

        /// <summary>
        /// A chart of the plot type's default definition over the service's data and the given
        /// data, with the upgrades the configuration enables.
        /// </summary>
        public ITemplate<IPageObject> Create(
            PlotType plotType,
            IColorSchemePointer defaultColorKey,
            IDataService dataService,
            EmbeddedOverridableData? pageObjectData = null,
            ChartLegendPosition legendPosition = ChartLegendPosition.OnPageRight)
        {
            var plotDefinition = _plotDefinitionFactory.CreateDefaultChartPlotDefinition(plotType, defaultColorKey);
            // The pipeline reads the service's data with the object's own data over it; the
            // direction and the styles are chosen on that.
            var pipelineData = new PipelineData(new CompositeData2(dataService.Data as IReadableData ?? EmptyData.Instance, pageObjectData ?? EmbeddedOverridableData.Empty));
            // The data source key comes from the service, not from CreateChartObject.
            var chartObject = CreateChartObject(plotDefinition, plotType, pipelineData, legendPosition)
                .WithDataSourceKey(dataService.Key);
            // Without page object data the pipeline above read EmbeddedOverridableData.Empty, and
            // the chart object gets no WithData call.
            if (pageObjectData != null)
            {
                chartObject = chartObject.WithData(pageObjectData);
            }

            // Upgrades run on the finished object, after the data source key and data are set, and
            // the upgraded object becomes the template.
            return Template.From(_pageObjectUpgrader.Upgrade(chartObject));
        }

        /// <summary>
        /// Convert chart object result to chart structure.
        /// </summary>
        /// <param name="chartObjectResult">Chart object result from convert process result.</param>
        /// <param name="plotType">Plot type.</param>
        /// <returns>Chart structure.</returns>
        public ChartStructure Convert(ChartObjectResult chartObjectResult, PlotType plotType)
        {
            // The plot definition in the result's chart object is turned into one for the
            // requested plot type. The structure keeps everything else from the result's chart
            // object.
            var plotDefinition = _plotDefinitionFactory.FromChartPlotDefinition(plotType, chartObjectResult.ChartObject.Structure.PlotDefinition);
            var chartStructure = chartObjectResult.ChartObject.Structure.WithPlotDefinition(plotDefinition);

            // Only the first plot definition's series are used, and First throws when the result
            // has none. Items that aren't SeriesResult are dropped, and each remaining series is
            // baked with the result's structure.
            var series = chartObjectResult.PlotDefinitions.First().Series;
            var chartSeriesDefinitions = series
                .OfType<SeriesResult>()
                .Select(x => x.Series)
                .Select(chartObjectResult.Structure.Bake)
                .ToImmutableArray();

            // Each group of plot types gets its own series settings; types not listed fall to
            // default and keep the baked settings.
            switch (plotType)
            {
                case PlotType.StackedColumn:
                case PlotType.StackedBar:
                case PlotType.ClusteredColumn:
                case PlotType.ClusteredBar:
                case PlotType.StackedArea:
                case PlotType.LinePlot:
                case PlotType.Stacked100Column:
                case PlotType.Stacked100Area:
                case PlotType.Stacked100Bar:
                case PlotType.StackedAreaVertical:
                case PlotType.LinePlotVertical:
                case PlotType.Stacked100AreaVertical:
                case PlotType.Mekko100:
                case PlotType.MekkoStacked:
                case PlotType.LinePlotIndexed:
                case PlotType.LinePlotWithConfidence:
                case PlotType.Radar:
                case PlotType.Radar100:
                    // Use auto settings for supported plot types
                    foreach (var seriesDefinition in chartSeriesDefinitions)
                    {
                        // The foreach enumerates the array as it was before the loop, because
                        // reassigning the variable doesn't change the value being enumerated.
                        // Replace swaps the first element equal to the old definition for a copy
                        // with default settings.
                        chartSeriesDefinitions = chartSeriesDefinitions.Replace(seriesDefinition, seriesDefinition with { Settings = DefaultPlotSeriesSettings.Create() });
                    }
                    break;
                case PlotType.Waterfall:
                case PlotType.WaterfallVertical:
                    foreach (var seriesDefinition in chartSeriesDefinitions)
                    {
                        // Every baked series gets waterfall settings made with Create(false).
                        chartSeriesDefinitions = chartSeriesDefinitions.Replace(seriesDefinition, seriesDefinition with { Settings = WaterfallPlotSeriesSettings.Create(false) });
                    }
                    break;
                case PlotType.StackedColumnWithLine:
                case PlotType.ClusteredColumnWithLine:
                case PlotType.StackedBarWithLine:
                case PlotType.ClusteredBarWithLine:
                    // For combined types the baked series are discarded. The service configures
                    // series from the structure and the result's data, and those become the list
                    // the loop below works on.
                    chartSeriesDefinitions = _combinedPlotSeriesConfigurationService.AutoConfigureSecondarySeriesForCombinedPlot(chartStructure, chartObjectResult.Data);
                    // Use auto settings for supported plot types, but spare by auto configured ones.
                    foreach (var seriesDefinition in chartSeriesDefinitions)
                    {
                        // Series the service set to CombineAsLinePlotSeriesSettings keep those
                        // settings; all others are reset to default settings.
                        if (seriesDefinition.Settings is not CombineAsLinePlotSeriesSettings)
                        {
                            chartSeriesDefinitions = chartSeriesDefinitions.Replace(seriesDefinition, seriesDefinition with { Settings = DefaultPlotSeriesSettings.Create() });
                        }
                    }
                    break;
                case PlotType.Scatter:
                case PlotType.Bubble:
                    foreach (var seriesDefinition in chartSeriesDefinitions)
                    {
                        // Scatter and bubble series get pre-scatter settings with empty text.
                        chartSeriesDefinitions = chartSeriesDefinitions.Replace(seriesDefinition, seriesDefinition with { Settings = new PreScatterPlotSeriesSettings(Text.Empty) });
                    }
                    break;
                case PlotType.Pie:
                case PlotType.Donut:
                    foreach (var seriesDefinition in chartSeriesDefinitions)
                    {
                        // Pie and donut series get pie settings made with Create(false).
                        chartSeriesDefinitions = chartSeriesDefinitions.Replace(seriesDefinition, seriesDefinition with { Settings = PiePlotSeriesSettings.Create(false) });
                    }
                    break;
                default:
                    break;
            }

            // The structure's series are replaced by the adjusted list, which for combined types
            // is the service's list, not the baked one.
            chartStructure = chartStructure.WithSeries(chartSeriesDefinitions);
            return chartStructure;
        }
    }
}
