/*
 * Builds ChartObjectTemplateFactory with its real analyzers and upgraders and with fakes for
 * configuration, preferences and language. It creates a clustered column chart template over empty
 * data of a chosen size. It then reads whether the default series labels end up visible. A small
 * table keeps the labels on, while a large one switches them off.
 */
using System.Globalization;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Upgrades;
using Dratanor.Tests.PowerPoint;
using Grunt.Chromatics;
using Xunit;

namespace Dratanor.Tests.OakCore.Charts;

/// <summary>
/// The label visibility a new chart gets for its data through the chart template factory, composed
/// as the add-in's registrator composes it.
/// </summary>
public sealed class ChartTemplateLabelTests
{
    private static ChartObjectTemplateFactory Factory()
    {
        // The fake gives values only to these two preference members; the factory and the plot
        // definitions share the same instance.
        var preferences = FakeHost.Create<IPlotPreferenceConfiguration>(("ValueAxisThickness", 0.75), ("GridlineThickness", 0.5));
        var plotDefinitions = new PlotDefinitionFactory(UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique),
            UniqueKeyGenerator.Create(ModifierAuxiliaryKey.CreateUnique), preferences, FakeHost.Create<IConfiguration>());
        var upgrader = new PageObjectUpgrader(new TableObjectUpgrading(), new ChartObjectUpgrading(), new GanttObjectUpgrading(),
            new ChartLegendObjectUpgrading(), new AgendaChapterObjectUpgrading(), new AgendaTableOfContentObjectUpgrading());
        return new ChartObjectTemplateFactory(plotDefinitions, new CombinedPlotSeriesConfigurationService(),
            FakeHost.Create<IRuntimeConfiguration>(("DefaultCulture", CultureInfo.InvariantCulture)), upgrader,
            new LabelVisibilityAnalyzer(), new DataDependentChartAnalyzer(), FakeHost.Create<ILanguageProvider>(), preferences);
    }

    // Whether a point's value label is shown: the last visibility pushed for the default series labels.
    private static bool SeriesLabelsShown(int columns, int rows)
    {
        var data = EmbeddedData.CreateEmpty(columns, rows);
        // The data reaches the factory only through a push data service over the empty embedded
        // data's dense storage.
        var service = PushDataService.Create(DataServiceKey.CreateUnique(), new ExternalData(((IDenseDataStorageProvider)data).DenseDataStorage, DateTime.UtcNow));
        var template = Factory().Create(PlotType.ClusteredColumn, new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)), service);
        // The fake cloner returns the object unchanged from CloneWithKeyMap, so the unique clone
        // is the template's own chart object with its keys as created.
        var chart = Assert.IsType<ChartObject>(template.GetUniqueClone(FakeHost.Create<IUniqueCloner<IPageObject>>(
            ("CloneWithKeyMap", (Func<IPageObject, KeyMap, IPageObject>)((original, _) => original)))));
        var plot = Assert.IsAssignableFrom<IStaticStylePlotDefinition>(chart.Structure.PlotDefinition);
        // Several customizations can target the default series labels. Last with a predicate takes
        // the final matching one and throws if none matches, so the test also fails when the
        // factory pushes no such customization.
        return plot.Style.Visibility.Customizations.Last(x => x.Target.Equals(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default))).Value;
    }

    [Fact]
    public void A_new_column_chart_labels_its_points_unless_its_data_gives_more_labels_than_the_layout_arranges()
    {
        // Twelve columns and four rows stay within what the layout arranges, so the labels stay
        // on.
        Assert.True(SeriesLabelsShown(columns: 12, rows: 4));
        // 16 series (one a column, as the data has more rows) of 17 categories: 272 labels.
        Assert.False(SeriesLabelsShown(columns: 16, rows: 17));
    }
}
