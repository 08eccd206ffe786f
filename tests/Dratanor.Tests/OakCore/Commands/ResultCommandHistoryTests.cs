/*
 * Tests that commands baked by a command container change a single-page presentation as expected
 * and that each lands on the history stack as one undoable step. Each test builds a Session from a
 * project transform: an empty table, a filled table, a chart, or a chart plus a copy that shares
 * its plot. It then bakes and executes commands through Session.Commands and reads the outcome
 * back through the result inspector, the selection pipeline or the document in the pipeline's last
 * result. Undo and redo are driven on Session.History directly, and the same readers are checked
 * after each step. Session owns a SimpleInjector container and one async scope that stays open
 * until the session is disposed.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Data.Readers;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Text;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.History;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Designs;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Pipelines;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Upgrades;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Composition;
using Dratanor.Library.Clipboard;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Serialization;
using Dratanor.Tests.Adapter;
using Dratanor.Tests.OakCore.Templates;
using Dratanor.WebApi.Models;
using SimpleInjector;
using SimpleInjector.Lifestyles;
using Xunit;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;
using Ordering = Dratanor.Oak.Core.Tables.Dimensions.Ordering;

namespace Dratanor.Tests.OakCore.Commands;

/// <summary>
/// Commands that read a page object's result run over the session's project pipeline (the main
/// process lays the page out) and a window's selection pipeline, baked by the command container and
/// recorded as one history step each.
/// </summary>
public sealed class ResultCommandHistoryTests
{
    /// <summary>
    /// Licence evaluator factory handed to the CommandEvaluatorResolver in Session, whose
    /// evaluators answer false for every capability.
    /// </summary>
    private sealed class NoLicenceYet : ILicenseCapabilityEvaluatorFactory
    {
        /// <summary>
        /// Keeps the capability it was created for and answers false to every CanExecute call;
        /// Dispose does nothing.
        /// </summary>
        private sealed class Disabled(LicenseCapability capability) : ILicenseCapabilityEvaluator
        {
            /// <summary>
            /// Backing source of CanExecuteChanged; nothing in this class raises it, since the
            /// answer of CanExecute never changes.
            /// </summary>
            private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
            public LicenseCapability Capability { get; } = capability;
            public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();
            public bool CanExecute() => false;
            public void Dispose() { }
        }

        /// <summary>
        /// Each call gives a fresh evaluator and nothing is cached, so two requests for the same
        /// capability get separate objects.
        /// </summary>
        public ILicenseCapabilityEvaluator Create(LicenseCapability capability) => new Disabled(capability);
        public void Dispose() { }
    }

    /// <summary>
    /// Progress sink for the command container; every recording it starts drops the reports it is
    /// given.
    /// </summary>
    private sealed class NoProgressDisplay : IProgressRecorder
    {
        private sealed class Recording : IProgressRecording
        {
            public void Report(ProgressState progress) { }
            public void Dispose() { }
        }

        /// <summary>
        /// Each Record call returns a new recording whose Dispose does nothing, so recordings may
        /// be closed in any order or not at all.
        /// </summary>
        public IProgressRecording Record() => new Recording();
    }

    // Text is measured as 6 points a character, so layouts do not need WPF.
    private sealed class FixedWidthTextMeasurer : ITextMeasurer
    {
        /// <summary>
        /// The span overloads copy the text to a string and defer to the string overloads, so both
        /// shapes measure alike.
        /// </summary>
        public TextMeasureResult Measure(ReadOnlySpan<char> text, ImmutableFont font) => Measure(text.ToString(), font);
        /// <summary>
        /// Worked example: "abc" in a 10 point font gives width 18 (3 characters times 6), then 8
        /// and 2 as 0.8 and 0.2 of the size, and 0.
        /// </summary>
        public TextMeasureResult Measure(string text, ImmutableFont font) => new(text.Length * 6, font.Size * 0.8, font.Size * 0.2, 0);
        public Size MeasureText(ReadOnlySpan<char> text, ImmutableFont font) => MeasureText(text.ToString(), font);
        /// <summary>
        /// Height is the font size itself, so "abc" at 10 points measures 18 by 10.
        /// </summary>
        public Size MeasureText(string text, ImmutableFont font) => new(text.Length * 6, font.Size);
        /// <summary>
        /// Available size, wrapping and trimming are ignored, so text never wraps or trims in these
        /// layouts; a longer string is only wider.
        /// </summary>
        public Size MeasureText(string text, Size availableSize, ImmutableFont font, TextWrapping wrapping, TextTrimming textTrimming) => MeasureText(text, font);
    }

    // The system clipboard as the host keeps it: the formats of the data object last set.
    internal sealed class MemoryClipboard : IClipboard
    {
        /// <summary>
        /// Format name to data last set; cleared on every set, so formats from an earlier copy
        /// never stay beside a new one.
        /// </summary>
        private readonly Dictionary<string, object?> _formats = new();

        // The formats the host holds, as an application that copies puts them there.
        public Dictionary<string, object?> Formats => _formats;

        /// <summary>
        /// Both reads answer from the dictionary in completed tasks; an absent format gives false
        /// and null respectively.
        /// </summary>
        public Task<bool> ContainsDataAsync(string data) => Task.FromResult(_formats.ContainsKey(data));
        public Task<object?> GetDataAsync(string format) => Task.FromResult(_formats.GetValueOrDefault(format));

        /// <summary>
        /// Clears first, then awaits the data object's format list and each format's data in turn,
        /// storing them by name; the copy flag plays no part, and a format listed twice keeps its
        /// later value.
        /// </summary>
        public async Task SetDataObjectAsync(IClipboardDataObject data, bool copy)
        {
            _formats.Clear();
            foreach (var format in await data.GetFormats())
                _formats[format] = await data.GetData(format);
        }

        /// <summary>
        /// Passes copy as false, which the two-argument overload does not use anyway.
        /// </summary>
        public Task SetDataObjectAsync(IClipboardDataObject data) => SetDataObjectAsync(data, false);
        /// <summary>
        /// Flush and GetDataObjectAsync throw, so any code under test that reaches them fails the
        /// test.
        /// </summary>
        public void Flush() => throw new NotSupportedException();
        public Task<IClipboardDataObject?> GetDataObjectAsync() => throw new NotSupportedException();
        /// <summary>
        /// Reads the Unicode text format; an absent format or a value that is not a string yields
        /// null.
        /// </summary>
        public Task<string?> GetTextAsync() => Task.FromResult(_formats.GetValueOrDefault(WindowsClipboardDataFormats.UnicodeText) as string);

        /// <summary>
        /// Setting text replaces every format with the single Unicode text entry.
        /// </summary>
        public Task SetTextAsync(string text)
        {
            _formats.Clear();
            _formats[WindowsClipboardDataFormats.UnicodeText] = text;
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// One presentation session per test: it builds the pipelines, registers the services the
    /// handlers need and exposes the command container; Dispose ends the scope before disposing the
    /// container.
    /// </summary>
    private sealed class Session : IDisposable
    {
        private readonly Container _container = new();
        /// <summary>
        /// Begun only after every registration; scoped handlers the command container resolves live
        /// in it until Dispose.
        /// </summary>
        private readonly Scope _scope;

        // The project pipeline of a presentation the host has open, as the session joins it, and a
        // window's selection pipeline over it.
        public Session(Func<Project, Project> content)
        {
            // The host deck gives the presentation the project is initialized from; migration and
            // colour environment are fakes, the latter with an empty list of colour schemes.
            IPresentation presentation = new HostDeck(HostDeck.Slide(256, 1)).Presentation;
            var project = new ProjectInitializer(FakeHost.Create<ILegacyMigration>(),
                FakeHost.Create<IColorEnvironment>(("ColorSchemes", new List<IResourceColorScheme>()))).Initialize(presentation);
            // Calibri is the only system font; the repository resolves its key alone and returns
            // Empty for any other key.
            var calibri = new SystemFontFamilyReference(ImmutableFontFamily.Default, FontFamilyKey.Create(ImmutableFontFamily.Default), "Calibri");
            var systemFonts = FakeHost.Create<IFontRepository>(("Fonts", ImmutableArray.Create(calibri)),
                ("ResolveReference", new Func<FontFamilyKey, Maybe<SystemFontFamilyReference>>(key => key == calibri.Key ? calibri : Maybe<SystemFontFamilyReference>.Empty)));
            // The session font repository built over the presentation feeds the external reference
            // resolver of the main process.
            var fonts = new PresentationSessionFontRepositoryFactory(systemFonts).Create(presentation);
            var flags = new FlagRepository();
            // The fixed width measurer sits inside the syntax tree renderer, so layout results
            // depend only on character counts and font sizes.
            var processes = new ProjectPipelineProcessFactory2(flags, new SyntaxTreeRenderer(new FixedWidthTextMeasurer(), flags),
                new ThemeColorVariationGenerator(), FakeHost.Create<Dratanor.Oak.Core.Configuration.IConfiguration>(), new DesignFactory());
            // The content transform runs on the initialized project before the pipeline is built,
            // so the table or chart is already in its first result.
            ProjectPipeline = new ProjectPipeline(content(project), processes.CreateProcess(new ExternalReferenceResolverFactory(fonts)));
            // The selection pipeline runs over the same project pipeline and inspector, so
            // selections resolve against the latest page object results.
            Inspector = new ResultInspector(ProjectPipeline, new ResultInspection());
            Selection = new SelectionPipeline(ProjectPipeline, Inspector, new ApplicationLogger());

            // Scoped registrations use the async scoped lifestyle, matched by
            // AsyncScopedLifestyle.BeginScope at the end of the constructor.
            _container.Options.DefaultScopedLifestyle = new AsyncScopedLifestyle();
            // The handlers as the composition registers them: the core's generated registrations, and the static bold
            // toggle as 007 registers it under its visual grid flag (the others' services are not here, so the
            // container is not verified as a whole).
            _container.Options.EnableAutoVerification = false;
            // The core's generated registrations come first, then the two explicit handler
            // registrations for bold toggling and font size increase.
            _container.Grunt_RegisterFrom_DratanorOakCoreAssembly();
            _container.Register<ICommandHandlerBase<ToggleBoldCommand, ICommandContext>, ToggleStaticBoldCommandHandler>(Lifestyle.Scoped);
            _container.Register<ICommandHandlerBase<IncreaseStaticFontSizeCommand, ICommandContext>, IncreaseStaticFontSizeCommandHandler>(Lifestyle.Scoped);
            // Instances are the very objects the session's properties expose, so whatever a
            // handler changes shows up in the readers below.
            _container.RegisterInstance<ISelectionPipeline>(Selection);
            // Each generator makes a new unique key per call, which is why an inserted series or a
            // pasted chart gets keys unlike the existing ones.
            _container.RegisterInstance<IUniqueKeyGenerator<SeriesKey>>(UniqueKeyGenerator.Create(() => SeriesKey.CreateUnique()));
            _container.RegisterInstance<IUniqueKeyGenerator<DataDimensionKey>>(UniqueKeyGenerator.Create(() => DataDimensionKey.CreateUnique()));
            _container.RegisterInstance<IDataBroker>(new DummyDataBroker());
            _container.RegisterInstance<IResultInspector>(Inspector);
            // One upgrading for each page object kind built here: table, chart, gantt, legend,
            // agenda chapter and agenda table of contents.
            _container.RegisterInstance<IPageObjectUpgrader>(new PageObjectUpgrader(new TableObjectUpgrading(), new ChartObjectUpgrading(), new GanttObjectUpgrading(),
                new ChartLegendObjectUpgrading(), new AgendaChapterObjectUpgrading(), new AgendaTableOfContentObjectUpgrading()));
            // Cloning a plot definition draws new keys for the plot, its auxiliaries, auxiliary
            // shapes and value axes, as the legend test sees when the copy's plot key changes.
            _container.RegisterInstance<IUniqueCloner<IPlotDefinition>>(new PlotDefinitionUniqueCloner(UniqueKeyGenerator.Create(PlotDefinitionKey.CreateUnique),
                new AuxiliaryUniqueCloner(UniqueKeyGenerator.Create(ModifierAuxiliaryKey.CreateUnique)),
                new AuxiliaryShapeUniqueCloner(UniqueKeyGenerator.Create(AuxiliaryShapeKey.CreateUnique)),
                new ValueAxisUniqueCloner(UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique)), new PlotSeriesCloner(), new StaticCustomizationTargetUniqueCloner()));
            _container.RegisterInstance(FakeHost.Create<Dratanor.Oak.Core.Configuration.IConfiguration>());

            // Copy, cut and paste over the clipboard service as the output adapter registers it.
            var clipboard = new MemoryClipboard();
            var analyser = new GruntTypeAnalyser();
            var serialization = new SerializationService(new DratanorTypeModelRegistrator(new RootTypeModelProvider(new TypeModel(analyser)), analyser, []));
            var ioFactory = new DratanorIOFactorySelector().PageObjectDuplication;
            // Reads and writes the memory clipboard; the hook's ClipboardChanged never fires and
            // the immediate scheduler runs scheduled work at once on the calling thread.
            ClipboardService = new ClipboardService(clipboard, FakeHost.Create<Dratanor.Data.Readers.Clipboard.IExcelClipboardReader>(), FakeHost.Create<IClipboardHook>(("ClipboardChanged", System.Reactive.Linq.Observable.Never<System.Reactive.Unit>())),
                ioFactory, new ApplicationLogger(), System.Reactive.Concurrency.Scheduler.Immediate, new ClipboardConfiguration(true), serialization);
            _container.RegisterInstance<IProjectPipeline>(ProjectPipeline);
            _container.RegisterInstance<IPageObjectResourceDataFactory>(new PageObjectResourceDataFactory(new ProjectInspection()));
            _container.RegisterInstance<IClipboard>(clipboard);
            _container.RegisterInstance<ISerializationService>(serialization);
            _container.RegisterInstance(ioFactory);
            // Page objects are cloned by the same cloner the template tests build.
            _container.RegisterInstance<IUniqueCloner<IPageObject>>(PageObjectTemplateTests.PageObjectCloner());
            _container.RegisterInstance<IUniqueKeyGenerator<DataServiceKey>>(UniqueKeyGenerator.Create(DataServiceKey.CreateUnique));
            // ActivePageKey reads the single page of the pipeline's last input on every call, so
            // it follows document changes; Single throws if the document ever held more than one
            // page.
            _container.RegisterInstance(FakeHost.Create<IWindow>(("ActivePageKey", (Func<PageKey?>)(() => ProjectPipeline.LastInput.Document.Pages.Single().Key))));
            _container.RegisterInstance(new HostWindow().Window);
            _container.RegisterInstance<IPageObjectPositioning>(new PageObjectPositioning());
            // A plot definition inspector is made once per scope over the session's inspector.
            _container.Register<IPlotDefinitionInspector>(() => new PlotDefinitionInspector(Inspector), Lifestyle.Scoped);
            _scope = AsyncScopedLifestyle.BeginScope(_container);

            // Each command context is built over the session's selection, project pipeline and
            // history, so every executed command records into History; handlers come from the
            // scope, licence evaluators are the disabled ones, progress is dropped, and async
            // handler exceptions go to the default top-level handler.
            Commands = new StatefulCommandHandlerContainer<ICommandContext>(
                commands => () => new PowerPointCommandContext(Selection, ProjectPipeline, History, commands),
                new ScopedDependencyFactory(_scope),
                new NoProgressDisplay(),
                new EmptyMetricsTracker(),
                new CommandEvaluatorResolver(new NoLicenceYet()),
                new AsyncCommandHandlerAdapterProvider(new DefaultTopLevelExceptionHandler()));
        }

        public ProjectPipeline ProjectPipeline { get; }
        public ResultInspector Inspector { get; }
        public SelectionPipeline Selection { get; }
        /// <summary>
        /// A fresh history per session; tests expect CurrentCount to be 1 after a single command.
        /// </summary>
        public HistoryStack History { get; } = new();
        public StatefulCommandHandlerContainer<ICommandContext> Commands { get; }
        public ClipboardService ClipboardService { get; }

        // Pastes what the clipboard holds, as the paste service sends it.
        public void Paste()
        {
            // The clipboard must hold page object resource data or the assertion fails the test;
            // its object, data service and resources go into a paste command that keeps the
            // embedded data and the link.
            var data = Assert.IsType<PageObjectResourceData>(ClipboardService.GetResourceData().Value);
            Commands.Bake(new PastePageObjectCommand(data.PageObject, data.DataService, data.Resources, DataServiceEmbedState.Keep, DataServiceLinkOptions.KeepLink)).Execute();
        }

        /// <summary>
        /// Structure keys of the table result's rows in display order; the null-forgiving read
        /// throws if the key has no table result.
        /// </summary>
        public StructureDimensionKey[] Rows(PageObjectKey key) =>
            Inspector.FindPageObjectResult<TableObjectResult>(key)!.Structure.Rows.Select(x => x.StructureKey).ToArray();

        /// <summary>
        /// Series keys of the chart's plot definition; Single throws if the chart result has no
        /// plot definition or more than one.
        /// </summary>
        public SeriesKey[] Series(PageObjectKey key) =>
            Inspector.FindPageObjectResult<ChartObjectResult>(key)!.PlotDefinitions.Single().Series.Cast<SeriesResult>().Select(x => x.Key).ToArray();

        /// <summary>
        /// Read from the document object rather than from the result, which is what the legend test
        /// compares between chart and copy.
        /// </summary>
        public PlotDefinitionKey PlotKey(PageObjectKey key) =>
            ((ChartObject)Objects().Single(x => x.Key == key)).Structure.PlotDefinition.Key;

        /// <summary>
        /// Objects of the only page in the pipeline's last result.
        /// </summary>
        public ImmutableArray<IPageObject> Objects() => ProjectPipeline.LastResult.Project.Document.Pages.Single().Objects;

        /// <summary>
        /// Count of the chart result's data rows; the series test expects one more after inserting
        /// a series.
        /// </summary>
        public int DataRows(PageObjectKey key) => Inspector.FindPageObjectResult<ChartObjectResult>(key)!.Data.Rows.Length;

        // The weights the selected cells' text shows, as the table's package resolves them.
        public FontWeight[] SelectedWeights(PageObjectKey key)
        {
            // The selection table from the last selection result picks the text target; the
            // package finds every path it selects and resolves the weight shown at each, one entry
            // per path.
            var selection = Selection.LastResult.FindPageObjectResult<TableObjectSelectionResult>(key)!;
            var package = Inspector.FindPageObjectResult<TableObjectResult>(key)!.Package;
            return package.FindBySelector(StaticCustomizationTarget.CreateTextTarget(selection.SelectionTable).GetSelector())
                .Select(path => package.ResolveValue<FontWeight, FontWeightProperty>(path)).ToArray();
        }

        // The sizes the selected cells' text shows, as the table's package resolves them.
        public double[] SelectedSizes(PageObjectKey key)
        {
            // As for the weights, but resolving the font size at each selected text path.
            var selection = Selection.LastResult.FindPageObjectResult<TableObjectSelectionResult>(key)!;
            var package = Inspector.FindPageObjectResult<TableObjectResult>(key)!.Package;
            return package.FindBySelector(StaticCustomizationTarget.CreateTextTarget(selection.SelectionTable).GetSelector())
                .Select(path => package.ResolveValue<double, FontSizeProperty>(path)).ToArray();
        }

        // The text of each cell, row by row, as the table's result shows it.
        public string[][] Texts(PageObjectKey key)
        {
            // Row index outer, column index inner; for WithFilledTable this gives
            // [["r0c0","r0c1"],["r1c0","r1c1"],["r2c0","r2c1"]].
            var result = Inspector.FindPageObjectResult<TableObjectResult>(key)!;
            var table = new TableObjectTabular(result);
            return Enumerable.Range(0, result.Structure.Rows.Length)
                .Select(row => Enumerable.Range(0, result.Structure.Columns.Length).Select(column => table.GetCell(row, column).Content.ToPlainText()).ToArray())
                .ToArray();
        }

        /// <summary>
        /// Single throws unless exactly one table selection result carries the key.
        /// </summary>
        public StructureDimensionKey[] SelectedRows(PageObjectKey key) =>
            Selection.LastResult.PageObjectSelections.OfType<TableObjectSelectionResult>().Single(x => x.PageObjectKey == key)
                .TableObjectSelection.RowSelections.Select(x => x.StructureDimensionKey).ToArray();

        public void Dispose()
        {
            // The scope is ended before the container that created it is disposed.
            _scope.Dispose();
            _container.Dispose();
        }
    }

    // A page with a table of two columns and three rows of its own data.
    private static Func<Project, Project> WithTable(PageObjectKey key) => project =>
    {
        // Position spans x 100 to 500 and y 80 to 380 on the page.
        var table = TableObject.Create(key, LocalizationInfo.Invariant)
            .WithPosition(CustomPositionDefinition.Create(100, 80, 400, 300))
            .WithData(new EmbeddedOverridableData(EmbeddedData.CreateEmpty(2, 3)));
        // Calibri matches the only font the session's system repository resolves.
        var settings = new PageSettings(960, 540, new FontFamilyKey("Calibri"), PageSettingsMigrator.CreateDefaultPageColors(), null);
        return project.WithDocument(Document.Create([Page.Create(PageKey.CreateUnique(), settings, table)]));
    };

    // A page with a table of two columns and three rows whose cells read "r0c0" ... "r2c1".
    private static Func<Project, Project> WithFilledTable(PageObjectKey key) => project =>
    {
        // Each row and column is paired with its index and a content cell is set under the column
        // and row key; SetCell returns new data, hence the reassignment, and row 2, column 1 ends
        // up with "r2c1".
        var data = EmbeddedData.CreateEmpty(2, 3);
        foreach (var (row, r) in data.Rows.Select((x, i) => (x, i)))
            foreach (var (column, c) in data.Columns.Select((x, i) => (x, i)))
                data = data.SetCell(new CellDataKey(column.Key, row.Key), new ContentCell(Text.FromString($"r{r}c{c}")));
        var table = TableObject.Create(key, LocalizationInfo.Invariant)
            .WithPosition(CustomPositionDefinition.Create(100, 80, 400, 300))
            .WithData(new EmbeddedOverridableData(data));
        var settings = new PageSettings(960, 540, new FontFamilyKey("Calibri"), PageSettingsMigrator.CreateDefaultPageColors(), null);
        return project.WithDocument(Document.Create([Page.Create(PageKey.CreateUnique(), settings, table)]));
    };

    // A page with a column chart over the static sample data, its series in rows, as the ribbon's chart button creates it.
    private static Func<Project, Project> WithChart(PageObjectKey key) => project =>
    {
        // The static sample data is read into dense storage and embedded in a static data service.
        var service = StaticDataService.Create(DataServiceKey.CreateUnique(),
            new EmbeddedData(StaticChartDataReader.Instance.Read().ToDenseDataStorage(), 1, 1));
        var plot = ClusteredColumnPlotDefinition.CreateDefault(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
            UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));
        // The chart refers to the service by key, and the service is added to the project beside
        // the document so the chart has data to show.
        var chart = ChartObject.Create(key, service.Key, CustomPositionDefinition.Create(100, 80, 400, 300),
            ModifierCollection.Empty, ChartStructure.Create(plot, DimensionDirection.Row), TagCollection.Create(), LocalizationInfo.Invariant);
        var settings = new PageSettings(960, 540, new FontFamilyKey("Calibri"), PageSettingsMigrator.CreateDefaultPageColors(), null);
        return project.WithDocument(Document.Create([Page.Create(PageKey.CreateUnique(), settings, chart)])).WithDataServices(service);
    };

    // A page with the chart of WithChart and a copy of it beside it that still shares its plot definition (copied without new keys).
    private static Func<Project, Project> WithChartAndCopy(PageObjectKey key, PageObjectKey copyKey) => project =>
    {
        // The copy reuses the first chart's data source key and the same structure object, so both
        // carry one plot definition key; at y 400 it starts below the first chart, which ends at
        // 380.
        project = WithChart(key)(project);
        var page = project.Document.Pages.Single();
        var chart = (ChartObject)page.Objects.Single();
        var copy = ChartObject.Create(copyKey, chart.DataSourceKey, CustomPositionDefinition.Create(100, 400, 400, 100),
            ModifierCollection.Empty, chart.Structure, TagCollection.Create(), LocalizationInfo.Invariant);
        // The document is replaced by one holding only this page, now with both charts; the data
        // service added by WithChart stays on the project.
        return project.WithDocument(Document.Create([page.WithObjects(page.Objects.Add(copy))]));
    };

    [Fact]
    public void A_copied_chart_pastes_as_a_second_chart_of_its_content_and_a_cut_one_leaves_the_page_until_pasted()
    {
        var key = PageObjectKey.CreateUnique();
        using var session = new Session(WithChart(key));
        // Series count taken before any command, as the baseline for both pastes.
        var series = session.Series(key).Length;

        session.Commands.Bake(new CopyPageObjectCommand(key)).Execute();
        session.Paste();

        // A chart of its own keys over the same data and series.
        var copy = session.Objects().Single(x => x.Key != key);
        Assert.Equal(2, session.Objects().Length);
        // The pasted chart's plot key differs from the first chart's, while its data source key
        // stays the same.
        Assert.NotEqual(session.PlotKey(key), session.PlotKey(copy.Key));
        Assert.Equal(((ChartObject)session.Objects().Single(x => x.Key == key)).DataSourceKey, ((ChartObject)copy).DataSourceKey);
        Assert.Equal(series, session.Series(copy.Key).Length);
        Assert.Equal(session.DataRows(key), session.DataRows(copy.Key));

        session.Commands.Bake(new CutPageObjectCommand(key)).Execute();
        // After the cut only the pasted copy remains; the cut chart sits on the clipboard for the
        // next paste.
        Assert.Equal([copy.Key], session.Objects().Select(x => x.Key));

        session.Paste();
        Assert.Equal(2, session.Objects().Length);
        // The chart pasted last is found as the one whose key is not the copy's, since its new key
        // is not known beforehand.
        Assert.Equal(series, session.Series(session.Objects().Single(x => x.Key != copy.Key).Key).Length);
    }

    [Fact]
    public void A_legend_generated_for_a_chart_refers_to_it_alone_and_undo_removes_it_and_delete_takes_it_away()
    {
        var (key, copyKey) = (PageObjectKey.CreateUnique(), PageObjectKey.CreateUnique());
        using var session = new Session(WithChartAndCopy(key, copyKey));
        var plotKey = session.PlotKey(key);
        // Before the legend command both charts share one plot key.
        Assert.Equal(plotKey, session.PlotKey(copyKey));

        // Called with false, the command adds a legend; the same command with true at the end
        // removes it.
        session.Commands.Bake(new ChangeChartLegendsCommand(key, plotKey, false)).Execute();

        // One legend of the chart's plot, beside the chart's right edge; the copy now has a plot of its own.
        var legend = session.Objects().OfType<ChartLegendObject>().Single();
        Assert.Equal(plotKey, legend.PlotKey);
        // The chart spans x 100 to 500 (100 plus width 400), so a legend at x 500 starts at its
        // right edge.
        Assert.Equal(500, ((IBoundsDefinition)legend.Position).Bounds.X);
        Assert.Equal(plotKey, session.PlotKey(key));
        Assert.NotEqual(plotKey, session.PlotKey(copyKey));
        // Adding the legend and giving the copy a plot of its own form a single history step.
        Assert.Equal(1, session.History.CurrentCount);

        // Undo removes the legend and puts the shared plot key back on the copy.
        session.History.Undo();
        Assert.Empty(session.Objects().OfType<ChartLegendObject>());
        Assert.Equal(plotKey, session.PlotKey(copyKey));

        session.History.Redo();
        Assert.Single(session.Objects().OfType<ChartLegendObject>());

        session.Commands.Bake(new ChangeChartLegendsCommand(key, plotKey, true)).Execute();
        Assert.Empty(session.Objects().OfType<ChartLegendObject>());
        // Only the chart and its copy remain after the legend is removed.
        Assert.Equal(2, session.Objects().Length);
    }

    [Fact]
    public void A_series_added_to_a_chart_is_one_history_step_that_undo_and_redo_walk_back_and_forth()
    {
        var key = PageObjectKey.CreateUnique();
        using var session = new Session(WithChart(key));
        var series = session.Series(key);
        var rows = session.DataRows(key);
        Assert.NotEmpty(series);

        // One new series is inserted after the first existing one.
        session.Commands.Bake(new InsertChartSeriesCommand([series[0]], key, Ordering.After)).Execute();

        // A new series stands after the first, the others keep their keys and order; the chart's data
        // gained a row for it.
        var added = session.Series(key);
        Assert.Equal(series.Length + 1, added.Length);
        // Dropping the new key at index 1 leaves the old keys in their old order.
        Assert.Equal(series, added.Where(x => x != added[1]));
        Assert.DoesNotContain(added[1], series);
        // The chart's series are in rows, so the new series adds one data row.
        Assert.Equal(rows + 1, session.DataRows(key));
        Assert.Equal(1, session.History.CurrentCount);

        session.History.Undo();
        Assert.Equal(series, session.Series(key));
        Assert.Equal(rows, session.DataRows(key));

        session.History.Redo();
        Assert.Equal(added, session.Series(key));
        Assert.Equal(rows + 1, session.DataRows(key));
    }

    [Fact]
    public void A_row_added_to_a_table_is_one_history_step_that_undo_and_redo_walk_back_and_forth()
    {
        var key = PageObjectKey.CreateUnique();
        using var session = new Session(WithTable(key));
        var rows = session.Rows(key);
        Assert.Equal(3, rows.Length);

        // The first row selected, as the row's context menu is opened on it.
        session.Selection.Push(new SelectPageObjectsProcess([TableObjectSelection.Create(key).SelectRows([new DimensionSelection(rows[0])])]));
        Assert.Equal([rows[0]], session.SelectedRows(key));

        session.Commands.Bake(new InsertDimensionsCommand([rows[0]], key, Ordering.After, DimensionDirection.Row)).Execute();

        // A new row stands after the first and is the one selected; the others keep their keys and order.
        var added = session.Rows(key);
        Assert.Equal(4, added.Length);
        // Dropping the new key at index 1 leaves the three old row keys in their old order.
        Assert.Equal([rows[0], rows[1], rows[2]], added.Where(x => x != added[1]));
        Assert.DoesNotContain(added[1], rows);
        // The inserted row becomes the selection in place of the row it was inserted after.
        Assert.Equal([added[1]], session.SelectedRows(key));
        Assert.Equal(1, session.History.CurrentCount);

        session.History.Undo();
        Assert.Equal(rows, session.Rows(key));
        // Undo also restores the selection to the first row.
        Assert.Equal([rows[0]], session.SelectedRows(key));

        session.History.Redo();
        Assert.Equal(added, session.Rows(key));
        Assert.Equal([added[1]], session.SelectedRows(key));
    }

    [Fact]
    public void Bold_toggles_on_the_selected_cells_then_off_and_each_toggle_is_undone_on_its_own()
    {
        var key = PageObjectKey.CreateUnique();
        using var session = new Session(WithTable(key));
        var rows = session.Rows(key);
        // The second row is selected; its cells' text is what the weights are read from.
        session.Selection.Push(new SelectPageObjectsProcess([TableObjectSelection.Create(key).SelectRows([new DimensionSelection(rows[1])])]));
        var before = session.SelectedWeights(key);
        Assert.NotEmpty(before);
        // The baseline weights must hold at least one path and no bold, or the toggles would prove
        // nothing.
        Assert.DoesNotContain(FontWeights.Bold, before);

        session.Commands.Bake(new ToggleBoldCommand(key)).Execute();
        Assert.All(session.SelectedWeights(key), weight => Assert.Equal(FontWeights.Bold, weight));

        // A second toggle on all-bold cells turns them back to the baseline weights.
        session.Commands.Bake(new ToggleBoldCommand(key)).Execute();
        Assert.Equal(before, session.SelectedWeights(key));

        // Each undo steps back exactly one toggle: first to all bold, then to the baseline.
        session.History.Undo();
        Assert.All(session.SelectedWeights(key), weight => Assert.Equal(FontWeights.Bold, weight));
        session.History.Undo();
        Assert.Equal(before, session.SelectedWeights(key));
    }

    [Fact]
    public void Increasing_a_font_size_just_below_a_step_above_the_default_sizes_takes_that_step()
    {
        var key = PageObjectKey.CreateUnique();
        using var session = new Session(WithTable(key));
        session.Selection.Push(new SelectPageObjectsProcess([TableObjectSelection.Create(key).SelectRows([new DimensionSelection(session.Rows(key)[1])])]));
        var selection = session.Selection.LastResult.FindPageObjectResult<TableObjectSelectionResult>(key)!;
        // 40.5 is set on the text target of the selected row's cells, through a command baked like
        // any other.
        session.Commands.Bake(new SetStaticFontSizeCommand(key, StaticCustomizationTarget.CreateTextTarget(selection.SelectionTable), 40.5)).Execute();
        Assert.All(session.SelectedSizes(key), size => Assert.Equal(40.5, size));

        session.Commands.Bake(new IncreaseStaticFontSizeCommand(key)).Execute();
        // From 40.5 one increase gives 41 in every selected cell.
        Assert.All(session.SelectedSizes(key), size => Assert.Equal(41, size));
    }

    [Fact]
    public void Clearing_the_selected_cell_of_a_table_empties_that_cell_only_and_undo_brings_its_text_back()
    {
        var key = PageObjectKey.CreateUnique();
        using var session = new Session(WithFilledTable(key));
        var before = session.Texts(key);
        Assert.Equal(["r0c0", "r0c1"], before[0]);

        // The cell of the first row and second column selected: the table has more rows than
        // columns, so reading its index pair column first would empty another cell.
        var result = session.Inspector.FindPageObjectResult<TableObjectResult>(key)!;
        // The key takes the column first and the row second: column 1, row 0.
        var cell = new CellStructureKey(result.Structure.Columns[1].StructureKey, result.Structure.Rows[0].StructureKey);
        session.Selection.Push(new SelectPageObjectsProcess([TableObjectSelection.Create(key).SelectCells([new CellSelection(cell)])]));

        session.Commands.Bake(new ClearTableObjectCellsCommand(key)).Execute();

        var cleared = session.Texts(key);
        // cleared[0][1] is row 0, column 1, the cell that held "r0c1".
        Assert.Equal("", cleared[0][1]);
        // The five other texts keep their values and order: "r0c1" is dropped from before and the
        // empty string from after, then both sequences are compared.
        Assert.Equal(before.SelectMany(x => x).Where(x => x != "r0c1"), cleared.SelectMany(x => x).Where(x => x != ""));
        Assert.Equal(1, session.History.CurrentCount);

        session.History.Undo();
        // Undo brings back every cell's text, the cleared one included.
        Assert.Equal(before, session.Texts(key));
    }
}
