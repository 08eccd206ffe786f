/*
 * Places a stacked-column chart backed by a static data service on the active page. Data from the
 * static chart reader is embedded and registered under a new data service key. A default
 * stacked-column plot is built with the project's default multi-color scheme and with value axes
 * keyed by the axis key generator. The plot gets a category axis at the origin and is wrapped in a
 * row-oriented chart structure. It then becomes a chart object bound to the service key, using the
 * default culture and the chart-area preference, and a clone of it is placed together with the
 * service.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Data.Readers;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.WebApi.Models;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class CreateStaticChartObjectCommand;

[VisualizeProgress]
[TrackMetric("3b05b83e-4cf7-411d-bdca-4d078219260e")]
[HasActivePage]
[AutoRegister(LifestyleType.Scoped)]
public sealed class CreateStaticChartObjectCommandHandler(
    IUniqueCloner<IPageObject> uniqueCloner,
    IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator,
    IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator,
    IRuntimeConfiguration runtimeConfiguration,
    IResultInspector resultInspector,
    IDefaultColorSchemeResolver defaultColorSchemeResolver,
    IPlotPreferenceConfiguration plotPreferences
) : ICommandHandler<CreateStaticChartObjectCommand, ICommandContext> {
    private readonly IUniqueCloner<IPageObject> _uniqueCloner = uniqueCloner;

    private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator = dataServiceKeyGenerator;

    private readonly IUniqueKeyGenerator<ValueAxisKey> _valueAxisKeyGenerator = valueAxisKeyGenerator;

    private readonly IResultInspector _resultInspector = resultInspector;

    private readonly IDefaultColorSchemeResolver _defaultColorSchemeResolver = defaultColorSchemeResolver;

    private readonly IPlotPreferenceConfiguration _plotPreferences = plotPreferences;

    private readonly IRuntimeConfiguration _runtimeConfiguration = runtimeConfiguration;

    public void Execute(CreateStaticChartObjectCommand command, ICommandContext ctx) {
        EmbeddedData data = new(
            StaticChartDataReader.Instance.Read().ToDenseDataStorage(),
            1,
            1
        );

        StaticDataService dataService = StaticDataService.Create(_dataServiceKeyGenerator.GetNext(), data);
        var project = _resultInspector.GetProject();

        var plot = StackedColumnPlotDefinition.CreateDefault(_defaultColorSchemeResolver.GetDefaultMultiColorScheme(project), _valueAxisKeyGenerator);

        // The distributions are read from the plot just created, so the new category axis offers
        // the same point distributions as that plot.
        plot = plot.WithCategoryAxis(
            CategoryAxisSettings.Create(
                defaultPointDistribution: plot.DefaultPointDistribution,
                availablePointDistributions: plot.AvailablePointDistributions,
                placement: AxisPlacement.Origo,
                showAxis: true
            )
        );

        var structure = ChartStructure.Create(
            plot,
            Tables.DimensionDirection.Row
        );

        // allowOverflow is the negation of FixedChartArea, so when a fixed chart area is
        // configured the chart may not overflow.
        ChartObject chart = ChartObject.Create(
            key: PageObjectKey.Empty,
            chartStructure: structure,
            LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture),
            allowOverflow: !_plotPreferences.FixedChartArea,
            legendPosition: ChartLegendPosition.OnPageRight
        ).WithDataSourceKey(dataService.Key);

        // Only this clone is passed to the place command, not the original chart created with
        // PageObjectKey.Empty.
        IPageObject newChart = _uniqueCloner.Clone(chart);

        ctx.Execute(new PlacePageObjectCommand(newChart, dataService));
    }
}
