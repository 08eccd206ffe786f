/*
 * Opens a presentation into a project pipeline and result inspector, pushes projects holding a
 * chart page through them and checks what the inspector and a selection pipeline report. Open
 * builds the pipeline from an initialized project, a font repository that resolves only Calibri,
 * and a process factory that measures text at a fixed width. WithColumnChart and the inline
 * builders of later tests add a data service and one chart page to the inspector's current
 * project. Each test pushes its project before it reads results or builds a SelectionPipeline over
 * the same pipeline and inspector. The selection tests then push selection processes and read
 * LastResult or LastInput, and the last test reads sums from a chart result's package.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Data.NumberFormatting;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Elements.Text;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Designs;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Pipelines;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Grunt.Chromatics;
using Xunit;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;

namespace Dratanor.Tests.OakCore.Session;

/// <summary>
/// A chart on a page of a presentation the host has open runs through the session's project
/// pipeline to a result the result inspector finds; selecting page objects through a window's
/// selection pipeline changes the selection.
/// </summary>
public sealed class SessionPipelineTests
{
    // Text is measured as 6 points a character, so layouts do not need WPF.
    internal sealed class FixedWidthTextMeasurer : ITextMeasurer
    {
        /// <summary>
        /// The span overloads copy to a string and call the string overloads, so each pair gives
        /// the same numbers for the same text.
        /// </summary>
        public TextMeasureResult Measure(ReadOnlySpan<char> text, ImmutableFont font) => Measure(text.ToString(), font);
        /// <summary>
        /// The width is 6 points per character, the second and third values are 0.8 and 0.2 of the
        /// font size and the fourth is 0; for example "North" at size 10 gives 30, 8, 2 and 0.
        /// </summary>
        public TextMeasureResult Measure(string text, ImmutableFont font) => new(text.Length * 6, font.Size * 0.8, font.Size * 0.2, 0);
        public Size MeasureText(ReadOnlySpan<char> text, ImmutableFont font) => MeasureText(text.ToString(), font);
        /// <summary>
        /// The height is always the font size, so any text measures as a single line.
        /// </summary>
        public Size MeasureText(string text, ImmutableFont font) => new(text.Length * 6, font.Size);
        /// <summary>
        /// The available size, wrapping and trimming are ignored, so a long label is never wrapped
        /// or cut and measures as one line of its full width.
        /// </summary>
        public Size MeasureText(string text, Size availableSize, ImmutableFont font, TextWrapping wrapping, TextTrimming textTrimming) => MeasureText(text, font);
    }

    // The session's project pipeline and result inspector for a presentation the host has open, joined
    // as the session joins them (the session itself captures a WPF dispatcher for its file watcher,
    // which the plain runtime cannot load): the adapter's project and fonts for the presentation,
    // the composition's process factory.
    internal static (ProjectPipeline Pipeline, ResultInspector Inspector) Open(IPresentation presentation = null, IDesignFactory designs = null)
    {
        // Without a presentation argument, one is taken from a HostDeck built from
        // HostDeck.Slide(256, 1).
        presentation ??= new HostDeck(HostDeck.Slide(256, 1)).Presentation;
        // The migration and the color environment are fakes, and the color environment offers an
        // empty ColorSchemes list, so the project gets no color scheme from the host.
        var initializer = new ProjectInitializer(FakeHost.Create<ILegacyMigration>(),
            FakeHost.Create<IColorEnvironment>(("ColorSchemes", new List<IResourceColorScheme>())));
        // The project as initialized has no pages; the first test checks this before it pushes
        // anything.
        var project = initializer.Initialize(presentation);
        // The machine's fonts: Calibri.
        var calibri = new SystemFontFamilyReference(ImmutableFontFamily.Default, FontFamilyKey.Create(ImmutableFontFamily.Default), "Calibri");
        // Fonts lists only Calibri, and ResolveReference returns Calibri for its own key and Empty
        // for every other key.
        var systemFonts = FakeHost.Create<IFontRepository>(("Fonts", ImmutableArray.Create(calibri)),
            ("ResolveReference", new Func<FontFamilyKey, Maybe<SystemFontFamilyReference>>(key => key == calibri.Key ? calibri : Maybe<SystemFontFamilyReference>.Empty)));
        // The font repository is made for this presentation and is later handed to the external
        // reference resolver the pipeline's process uses.
        var fonts = new PresentationSessionFontRepositoryFactory(systemFonts).Create(presentation);

        // The configuration is a fake with no members set.
        var configuration = FakeHost.Create<Dratanor.Oak.Core.Configuration.IConfiguration>();
        // One FlagRepository goes to both the process factory and the renderer, so both read the
        // same flags.
        var flags = new FlagRepository();
        // A test that passes no design factory gets a fake one.
        var processes = new ProjectPipelineProcessFactory2(flags, new SyntaxTreeRenderer(new FixedWidthTextMeasurer(), flags),
            new ThemeColorVariationGenerator(), configuration, designs ?? FakeHost.Create<IDesignFactory>());
        // The pipeline starts from the initialized project, and its process resolves external
        // references such as fonts through the session's repository.
        var pipeline = new ProjectPipeline(project, processes.CreateProcess(new ExternalReferenceResolverFactory(fonts)));
        // The inspector reads from this same pipeline, so what it finds follows each Push.
        return (pipeline, new ResultInspector(pipeline, new ResultInspection()));
    }

    // A page with a column chart over a table of three regions and their sales, under a header row.
    internal static (Project Project, PageObjectKey Chart) WithColumnChart(Project project)
    {
        // Two column dimensions: names holds the region texts, which become the categories, and
        // sales holds the numbers.
        var names = DataDimensionKey.CreateUnique();
        var sales = DataDimensionKey.CreateUnique();
        // Index 0 is the header row, and the regions line up with the values by index; the 0 at
        // index 0 is never written, as the header cell gets the text Sales.
        string[] regions = ["Region", "North", "South", "East"];
        double[] values = [0, 10, 30, 20];
        // One row key per entry, header included, so there are four rows.
        var rows = regions.Select(_ => DataDimensionKey.CreateUnique()).ToImmutableArray();
        // The storage starts with no cells, and the loop keeps the storage each SetCell returns.
        var storage = new DenseDataStorage(
            [new DataDimensionDefinition(names, "Region", true), new DataDimensionDefinition(sales, "Sales", true)],
            [.. rows.Select((r, i) => new DataDimensionDefinition(r, regions[i], true))],
            ImmutableDictionary<CellDataKey, ContentCell>.Empty);
        for (var row = 0; row < rows.Length; row++)
        {
            // Each row's names cell holds its region text, the header row's holding Region.
            storage = storage.SetCell(new CellDataKey(names, rows[row]), new ContentCell(Text.FromString(regions[row]), InteriorStyle.Empty, null));
            var number = new NumberRun(new Number(values[row], CompositeNumberFormat.Default), TextStyle.Empty);
            // The header row gets the text Sales and every other row a number run; for example row
            // 2 holds South in names and 30 in sales.
            storage = storage.SetCell(new CellDataKey(sales, rows[row]),
                new ContentCell(row == 0 ? Text.FromString("Sales") : Text.FromInline(number), InteriorStyle.Empty, null));
        }
        // The push data service carries the filled storage, and its key is what the chart refers
        // to for its data.
        var service = PushDataService.Create(DataServiceKey.CreateUnique(), new ExternalData(storage, DateTime.UtcNow));

        // The axis gets its own unique key so the series can name it.
        var axis = ValueAxisSettings.CreateDefault(Position.Left).WithKey(ValueAxisKey.CreateUnique());
        // One series, on that axis, reads the sales column, and the names dimension gives the
        // categories.
        var series = SeriesStructure.Create(DimensionDirection.Column)
            .WithItems([SeriesDefinition.Create(SeriesKey.CreateUnique(), axis.Key, sales)])
            .WithCategoryDimension(names);
        // The plot is blue from a single color scheme and takes the one axis and the series built
        // above.
        var definition = ClusteredColumnPlotDefinition.CreateDefault(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
                UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            .WithKey(PlotDefinitionKey.CreateUnique()).WithValueAxisSettings([axis]).WithSeries(series);
        // The chart sits at 100, 80 and is 400 by 300; the first test checks the laid-out size
        // against these numbers.
        var chart = ChartObject.Create(PageObjectKey.CreateUnique(), service.Key, CustomPositionDefinition.Create(100, 80, 400, 300),
            ModifierCollection.Empty, ChartStructure.Create(definition, DimensionDirection.Column), TagCollection.Create(), LocalizationInfo.Invariant);

        // The page is 960 by 540 with Calibri, the one family the fake font repository resolves.
        var settings = new PageSettings(960, 540, new FontFamilyKey("Calibri"), PageSettingsMigrator.CreateDefaultPageColors(), null);
        var page = Page.Create(PageKey.CreateUnique(), settings, chart);
        // The returned project has a single page in its document plus the data service, and the
        // chart key is returned for the lookups.
        return (project.WithDocument(Document.Create([page])).WithDataServices(service), chart.Key);
    }

    [Fact]
    public void A_chart_on_a_page_runs_through_the_project_pipeline_to_a_result_the_inspector_reads()
    {
        var (pipeline, inspector) = Open();
        // The presentation's project as opened: no pages yet.
        Assert.Empty(inspector.FindPageResults());
        // The chart is added to the inspector's current project, so the project pushed next grows
        // from the one the pipeline holds.
        var (project, chart) = WithColumnChart(inspector.GetProject());

        // The results are read right after Push returns, with no waiting.
        pipeline.Push(project);

        var result = inspector.FindPageObjectResult<ChartObjectResult>(chart);
        Assert.NotNull(result);
        Assert.Empty(result.Warnings);
        // The result reads the chart's series and the three categories of its table.
        var plot = Assert.Single(result.PlotDefinitions);
        // The single series is named Sales, the text of the sales column's header cell.
        Assert.Equal("Sales", Assert.IsType<SeriesResult>(Assert.Single(plot.Series)).Name.ToPlainText());
        // Three categories, North, South and East; the header row is not one of them.
        Assert.Equal(3, result.Structure.Categories.Categories.Count);
        // The page lays the chart out at its position's size.
        var rendered = inspector.FindRenderResult(chart);
        Assert.NotNull(rendered);
        // The arranged bounds match the 400 by 300 of the chart's custom position.
        Assert.Equal((400d, 300d), (rendered.ArrangeResult.ActualBounds.Width, rendered.ArrangeResult.ActualBounds.Height));
        // The inspector hands back the very instance that was pushed.
        Assert.Same(project, inspector.GetProject());
    }

    [Fact]
    public void Selecting_page_objects_changes_the_selection_of_a_window_on_the_session()
    {
        var (pipeline, inspector) = Open();
        var (project, chart) = WithColumnChart(inspector.GetProject());
        pipeline.Push(project);
        // A window's selection pipeline, as its UI manager builds it over the session.
        var selection = new SelectionPipeline(pipeline, inspector, new ApplicationLogger());
        var results = new List<PageSelectionResult>();
        // Every published selection result is collected, and the subscription is disposed when the
        // test ends.
        using var subscription = selection.Subscribe(results.Add);

        // Selects the chart alone.
        selection.Push(new SelectPageObjectsProcess([ChartObjectSelection.Create(chart)]));

        var selected = Assert.IsType<ChartObjectSelectionResult>(Assert.Single(selection.LastResult.PageObjectSelections));
        // The selection result holds the same chart result instance the inspector finds for the
        // chart key.
        Assert.Same(inspector.FindPageObjectResult(chart), selected.ChartObjectResult);
        Assert.True(selection.LastResult.IsPageObjectSelected(chart));

        // An empty list of selections clears the selection.
        selection.Push(new SelectPageObjectsProcess([]));

        Assert.Empty(selection.LastResult.PageObjectSelections);
        // The last result a subscriber got also shows the chart as no longer selected.
        Assert.False(results[^1].IsPageObjectSelected(chart));
    }

    [Fact]
    public void Selecting_only_rows_of_a_table_leaves_a_selection_that_holds_no_table_as_it_is()
    {
        var (pipeline, inspector) = Open();
        var (project, chart) = WithColumnChart(inspector.GetProject());
        pipeline.Push(project);
        var selection = new SelectionPipeline(pipeline, inspector, new ApplicationLogger());
        selection.Push(new SelectPageObjectsProcess([ChartObjectSelection.Create(chart)]));
        // Records the input after the chart was selected, to compare with the input after the next
        // push.
        var before = selection.LastInput;
        var results = new List<PageSelectionResult>();
        using var subscription = selection.Subscribe(results.Add);
        // Results published from here on are new; the count taken at subscription is the baseline.
        var seen = results.Count;

        // A history step makes rows the only selection of a table; the selection holds just the chart.
        selection.Push(new SelectOnlyRowsProcess(PageObjectKey.CreateUnique(), []));

        // The input is the same instance and no result was published: a step that selects rows of
        // a table not on the page leaves the chart selection untouched.
        Assert.Same(before, selection.LastInput);
        Assert.Equal(seen, results.Count);
    }

    [Fact]
    public void A_union_click_on_a_selected_data_label_takes_it_out_of_the_selection_and_keeps_the_others()
    {
        var (pipeline, inspector) = Open();
        var (project, chart) = WithColumnChart(inspector.GetProject());
        pipeline.Push(project);
        // The null-forgiving operator relies on the first test, which shows the chart result
        // exists after the push.
        var result = inspector.FindPageObjectResult<ChartObjectResult>(chart)!;
        var plot = Assert.Single(result.PlotDefinitions);
        var series = Assert.IsType<SeriesResult>(Assert.Single(plot.Series)).Key;
        // The category keys in plot order: index 0 is North, 1 South, 2 East.
        var categories = result.Structure.Categories.Categories.Select(x => x.StructureKey).ToArray();
        var selection = new SelectionPipeline(pipeline, inspector, new ApplicationLogger());
        // The chart is selected first, and each later click runs inside that chart selection.
        selection.Push(new SelectPageObjectsProcess([ChartObjectSelection.Create(chart)]));
        // A data label clicked with the union key held, as the chart's gizmo runs it.
        ILabelSelection UnionClick(int category)
        {
            // Each click pushes a series label selection for one category in Union mode, wrapped
            // in a plot selection process for the chart, and returns the label selection of the
            // single page object selection.
            selection.Push(new PlotSelectionProcess(chart, inspector, new SelectSeriesLabelProcess(
                plot.PlotDefinitionKey, null, series, categories[category], SelectionMode.Union, SeriesLabelType.Default, false)));
            return Assert.IsType<ChartObjectSelectionResult>(Assert.Single(selection.LastResult.PageObjectSelections))
                .PlotSelectionResult.PlotSelection.LabelSelection;
        }

        // The first union click selects the label of North alone.
        UnionClick(0);
        // The second union click, on South, gives a composite holding North's and South's labels
        // in that order.
        var both = Assert.IsType<CompositeLabelSelection>(UnionClick(1));
        Assert.Equal<ILabelSelection>([new DataPointLabelSelection(series, categories[0]), new DataPointLabelSelection(series, categories[1])], both.Selections);

        // The first label clicked again leaves only the second; a third joins it, in plot order.
        Assert.Equal(new DataPointLabelSelection(series, categories[1]), UnionClick(0));
        // After North was clicked away, a union click on East gives a composite of South then
        // East, in plot order rather than click order.
        var again = Assert.IsType<CompositeLabelSelection>(UnionClick(2));
        Assert.Equal<ILabelSelection>([new DataPointLabelSelection(series, categories[1]), new DataPointLabelSelection(series, categories[2])], again.Selections);
    }

    [Fact]
    public void A_direct_click_on_another_connector_of_a_dumbbell_chart_moves_the_single_connector_selection_to_it()
    {
        var (pipeline, inspector) = Open();
        // A dumbbell chart of three regions, from the low to the high sales.
        var names = DataDimensionKey.CreateUnique();
        // Two value columns, low and high, each of which becomes a series of the dumbbell.
        var low = DataDimensionKey.CreateUnique();
        var high = DataDimensionKey.CreateUnique();
        string[] regions = ["Region", "North", "South", "East"];
        // values[0] is the low column and values[1] the high one, index 0 standing for the header
        // row; for example South runs from 30 to 40.
        double[][] values = [[0, 10, 30, 20], [0, 15, 40, 25]];
        var rows = regions.Select(_ => DataDimensionKey.CreateUnique()).ToImmutableArray();
        var storage = new DenseDataStorage(
            [new DataDimensionDefinition(names, "Region", true), new DataDimensionDefinition(low, "Low", true), new DataDimensionDefinition(high, "High", true)],
            [.. rows.Select((r, i) => new DataDimensionDefinition(r, regions[i], true))],
            ImmutableDictionary<CellDataKey, ContentCell>.Empty);
        for (var row = 0; row < rows.Length; row++)
        {
            storage = storage.SetCell(new CellDataKey(names, rows[row]), new ContentCell(Text.FromString(regions[row]), InteriorStyle.Empty, null));
            // The same loop body fills both value columns, with i choosing the header text and the
            // row of values.
            foreach (var (column, i) in new[] { (low, 0), (high, 1) })
                storage = storage.SetCell(new CellDataKey(column, rows[row]), new ContentCell(row == 0 ? Text.FromString(i == 0 ? "Low" : "High")
                    : Text.FromInline(new NumberRun(new Number(values[i][row], CompositeNumberFormat.Default), TextStyle.Empty)), InteriorStyle.Empty, null));
        }
        var service = PushDataService.Create(DataServiceKey.CreateUnique(), new ExternalData(storage, DateTime.UtcNow));
        // A vertical dumbbell whose value axis comes with its default settings.
        var definition = DumbbellPlotDefinition.CreateVertical(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
            UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique)).WithKey(PlotDefinitionKey.CreateUnique());
        // Both series use the first axis of the definition's default axis settings.
        var axis = definition.ValueAxisSettings[0].Key;
        // Two series, low then high, each reading its column, with automatic name and color.
        var structure = ChartStructure.Create(definition, DimensionDirection.Column).WithSeries([
            new ChartSeriesDefinition(SeriesKey.CreateUnique(), axis, ModableValue<Text>.Automatic(), low, true, ModableValue<IColorPointer>.Automatic(), PlotSeriesSettings.Default),
            new ChartSeriesDefinition(SeriesKey.CreateUnique(), axis, ModableValue<Text>.Automatic(), high, true, ModableValue<IColorPointer>.Automatic(), PlotSeriesSettings.Default)]);
        var chart = ChartObject.Create(PageObjectKey.CreateUnique(), service.Key, CustomPositionDefinition.Create(100, 80, 400, 300),
            ModifierCollection.Empty, structure, TagCollection.Create(), LocalizationInfo.Invariant);
        var settings = new PageSettings(960, 540, new FontFamilyKey("Calibri"), PageSettingsMigrator.CreateDefaultPageColors(), null);
        // The project is built and pushed inline with the same page settings as WithColumnChart.
        pipeline.Push(inspector.GetProject().WithDocument(Document.Create([Page.Create(PageKey.CreateUnique(), settings, chart)])).WithDataServices(service));
        // Only the plot key is kept; the connector clicks name the plot by it.
        var plot = Assert.Single(inspector.FindPageObjectResult<ChartObjectResult>(chart.Key)!.PlotDefinitions).PlotDefinition.Key;
        // The category keys in plot order, North at index 0.
        var categories = inspector.FindPageObjectResult<ChartObjectResult>(chart.Key)!.Structure.Categories.Categories.Select(x => x.StructureKey).ToArray();
        var selection = new SelectionPipeline(pipeline, inspector, new ApplicationLogger());
        selection.Push(new SelectPageObjectsProcess([ChartObjectSelection.Create(chart.Key)]));
        // Each click pushes a connector selection for one category in the given mode, wrapped in a
        // plot selection process, and returns the connector selection of the single page object
        // selection.
        IDumbbellConnectorSelection Click(int category, SelectionMode mode)
        {
            selection.Push(new PlotSelectionProcess(chart.Key, inspector,
                new SelectDumbbellConnectorProcess(plot, ChartDirection.Vertical, null, categories[category], mode)));
            return Assert.IsType<ChartObjectSelectionResult>(Assert.Single(selection.LastResult.PageObjectSelections))
                .PlotSelectionResult.PlotSelection.DumbbellConnectorSelection;
        }

        // The first click takes every connector, the second narrows to the clicked one.
        Assert.IsType<AllDumbbellConnectorSelection>(Click(0, SelectionMode.Cycle));
        // A second Cycle click on the same category narrows the selection from all connectors to
        // that one connector.
        Assert.Equal(new DumbbellConnectorSelection(plot, categories[0]), Click(0, SelectionMode.Cycle));

        // A direct click on the next region's connector selects that connector alone.
        Assert.Equal(new DumbbellConnectorSelection(plot, categories[1]), Click(1, SelectionMode.Direct));
    }

    [Fact]
    public void A_category_sum_asked_after_the_grand_total_counts_the_line_series_of_a_bar_and_line_chart()
    {
        var (pipeline, inspector) = Open();
        // A bar and line chart over two regions under a header row: bars 10 and 30, the line 5 and 7.
        var names = DataDimensionKey.CreateUnique();
        // Two value columns: bars holds the sales, line the costs.
        var bars = DataDimensionKey.CreateUnique();
        var line = DataDimensionKey.CreateUnique();
        string[] regions = ["Region", "North", "South"];
        // values[0] are the bars, 10 and 30, and values[1] the line, 5 and 7, index 0 standing for
        // the header row.
        double[][] values = [[0, 10, 30], [0, 5, 7]];
        var rows = regions.Select(_ => DataDimensionKey.CreateUnique()).ToImmutableArray();
        var storage = new DenseDataStorage(
            [new DataDimensionDefinition(names, "Region", true), new DataDimensionDefinition(bars, "Sales", true), new DataDimensionDefinition(line, "Costs", true)],
            [.. rows.Select((r, i) => new DataDimensionDefinition(r, regions[i], true))],
            ImmutableDictionary<CellDataKey, ContentCell>.Empty);
        for (var row = 0; row < rows.Length; row++)
        {
            storage = storage.SetCell(new CellDataKey(names, rows[row]), new ContentCell(Text.FromString(regions[row]), InteriorStyle.Empty, null));
            foreach (var (column, i) in new[] { (bars, 0), (line, 1) })
                storage = storage.SetCell(new CellDataKey(column, rows[row]), new ContentCell(row == 0 ? Text.FromString(i == 0 ? "Sales" : "Costs")
                    : Text.FromInline(new NumberRun(new Number(values[i][row], CompositeNumberFormat.Default), TextStyle.Empty)), InteriorStyle.Empty, null));
        }
        var service = PushDataService.Create(DataServiceKey.CreateUnique(), new ExternalData(storage, DateTime.UtcNow));
        // A vertical clustered bar with line plot, its axis taken from its default settings.
        var definition = ClusteredBarWithLinePlotDefinition.CreateVertical(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
            UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique)).WithKey(PlotDefinitionKey.CreateUnique());
        // Both series share the first default axis.
        var axis = definition.ValueAxisSettings[0].Key;
        // The line series is the second, set to be drawn as a line.
        var structure = ChartStructure.Create(definition, DimensionDirection.Column).WithSeries([
            new ChartSeriesDefinition(SeriesKey.CreateUnique(), axis, ModableValue<Text>.Automatic(), bars, true, ModableValue<IColorPointer>.Automatic(), PlotSeriesSettings.Default),
            new ChartSeriesDefinition(SeriesKey.CreateUnique(), axis, ModableValue<Text>.Automatic(), line, true, ModableValue<IColorPointer>.Automatic(), CombineAsLinePlotSeriesSettings.Create())]);
        var chart = ChartObject.Create(PageObjectKey.CreateUnique(), service.Key, CustomPositionDefinition.Create(100, 80, 400, 300),
            ModifierCollection.Empty, structure, TagCollection.Create(), LocalizationInfo.Invariant);
        var settings = new PageSettings(960, 540, new FontFamilyKey("Calibri"), PageSettingsMigrator.CreateDefaultPageColors(), null);
        // The chart page is pushed inline, as in the dumbbell test.
        pipeline.Push(inspector.GetProject().WithDocument(Document.Create([Page.Create(PageKey.CreateUnique(), settings, chart)])).WithDataServices(service));
        // The package holds the chart result's syntax tree, ambient context, properties and
        // calculations that the sums read.
        var package = inspector.FindPageObjectResult<ChartObjectResult>(chart.Key)!.Package;
        // The first category annotation found among the root's descendants is taken as North.
        var north = new SyntaxNodePath(package.SyntaxTree.RootNode).GetDescendents<PlotCategoryAnnotation>().First();
        // Both sums come from this one cache of the package's ambient context.
        var cache = package.AmbientContext.NumberRunCache;

        // As a category's name-and-share-of-the-grand-total label asks them: the grand total (the bars
        // only, as the chart is not all lines), then the category's sum, which counts the line too.
        var grandTotal = cache.GetGrandTotal(north, package.AmbientContext, package.Properties, package.Calculations);
        // The category sum is asked second, on the same cache that already answered the grand
        // total, and skipLine false lets the line series count.
        var categorySum = cache.GetCategorySum(north, package.AmbientContext, package.Properties, package.Calculations, skipLine: false);

        // 40 is the bars alone, 10 plus 30; the line's 5 and 7 are left out of the grand total.
        Assert.Equal(40d, grandTotal.Number.Value);
        Assert.Equal(15d, categorySum.Number.Value);
    }
}
