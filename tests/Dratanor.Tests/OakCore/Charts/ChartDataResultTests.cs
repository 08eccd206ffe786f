/*
 * Builds by hand a page holding one clustered column chart over a table of two columns and one
 * row. It wraps the chart's result in a ProjectResult and checks that a column name and a row name
 * are found from the chart's key and a dimension key. Shared keys tie the pieces together: the
 * series uses the storage's dimension keys, the chart object refers to the data service's key, and
 * the lookups start from the chart's page object key.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Text;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.OakCore.Charts;

/// <summary>
/// A chart's result carries the data of its table as every data-bearing page object's result does, so
/// the names of its columns are found through the project result (a data modifier's column references).
/// </summary>
public sealed class ChartDataResultTests
{
    [Fact]
    public void A_charts_result_names_the_columns_of_its_data()
    {
        var names = DataDimensionKey.CreateUnique();
        var sales = DataDimensionKey.CreateUnique();
        var row = DataDimensionKey.CreateUnique();
        // The cell filled here is not what the lookups return. The expected names are the titles
        // of the Sales column and North row definitions, and the Sales cell is left empty.
        var storage = new DenseDataStorage(
            [new DataDimensionDefinition(names, "Region", true), new DataDimensionDefinition(sales, "Sales", true)],
            [new DataDimensionDefinition(row, "North", true)],
            ImmutableDictionary<CellDataKey, ContentCell>.Empty)
            .SetCell(new CellDataKey(names, row), new ContentCell(Text.FromString("North"), InteriorStyle.Empty, null));
        // The same storage feeds both the pipeline data the result is built from and the data
        // service whose key the chart object refers to.
        var data = new PipelineData(new ExternalData(storage, DateTime.UtcNow));
        var service = PushDataService.Create(DataServiceKey.CreateUnique(), new ExternalData(storage, DateTime.UtcNow));

        var axis = ValueAxisSettings.CreateDefault(Position.Left).WithKey(ValueAxisKey.CreateUnique());
        // One series plots the Sales column against the value axis defined above, with the Region
        // column as its categories.
        var series = SeriesStructure.Create(DimensionDirection.Column)
            .WithItems([SeriesDefinition.Create(SeriesKey.CreateUnique(), axis.Key, sales)])
            .WithCategoryDimension(names);
        // The colour scheme pointer plays no part in the lookups; the plot definition needs it
        // only to be created.
        var definition = ClusteredColumnPlotDefinition.CreateDefault(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
                UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            .WithKey(PlotDefinitionKey.CreateUnique()).WithValueAxisSettings([axis]).WithSeries(series);
        var chart = ChartObject.Create(PageObjectKey.CreateUnique(), service.Key, CustomPositionDefinition.Create(100, 80, 400, 300),
            ModifierCollection.Empty, ChartStructure.Create(definition, DimensionDirection.Column), TagCollection.Create(), LocalizationInfo.Invariant);
        var settings = new PageSettings(960, 540, new FontFamilyKey("Calibri"), PageSettingsMigrator.CreateDefaultPageColors(), null);
        var page = Page.Create(PageKey.CreateUnique(), settings, chart);

        // The snapshot is taken from the chart's own structure and the same data. The test passes
        // with null! and an empty list for the remaining arguments, so the lookups rely on the
        // chart, its data and the snapshot.
        var chartResult = new ChartObjectResult(chart, settings, data, service, ChartStructure.Snapshot.CreateSnapshot(chart.Structure, data),
            ModifierCollection.Empty, null!, FakeHost.Create<Dratanor.Oak.Core.SyntaxStructure.ISyntaxPackageResult>(), []);
        // The data service collection result is empty. The names can therefore only come from the
        // chart result inside the document result, reached through the chart's page object key.
        var projectResult = new ProjectResult(Project.Create(ProjectKey.CreateUnique(), page),
            new DataServiceCollectionResult(ImmutableDictionary<DataServiceKey, DataServiceResult>.Empty),
            new DocumentResult(Document.Create([page]), [new PageResult(page, [chartResult], null!)]));

        // ModableValue.Manual fixes the dimension key; a key of the chart's data resolves to the
        // title of its definition, Sales for the column and North for the row.
        Assert.Equal("Sales", projectResult.FindColumnName(chart.Key, ModableValue<DataDimensionKey>.Manual(sales)));
        Assert.Equal("North", projectResult.FindRowName(chart.Key, ModableValue<DataDimensionKey>.Manual(row)));
    }
}
