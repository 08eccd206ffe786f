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
using Dratanor.History;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Designs;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Pipelines;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Dynamic.Settings;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using SimpleInjector;
using SimpleInjector.Lifestyles;
using Xunit;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;

namespace Dratanor.Tests.UI;

/// <summary>
/// A chart toolbox toggle sends its command through the command container as the output adapter
/// joins it, over a session's project pipeline that lays the chart out.
/// </summary>
public sealed class ChartToolboxCommandTests
{
    private sealed class NoLicenceYet : ILicenseCapabilityEvaluatorFactory
    {
        private sealed class Disabled(LicenseCapability capability) : ILicenseCapabilityEvaluator
        {
            private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
            public LicenseCapability Capability { get; } = capability;
            public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();
            public bool CanExecute() => false;
            public void Dispose() { }
        }

        public ILicenseCapabilityEvaluator Create(LicenseCapability capability) => new Disabled(capability);
        public void Dispose() { }
    }

    private sealed class NoProgressDisplay : IProgressRecorder
    {
        private sealed class Recording : IProgressRecording
        {
            public void Report(ProgressState progress) { }
            public void Dispose() { }
        }

        public IProgressRecording Record() => new Recording();
    }

    // Text is measured as 6 points a character, so layouts do not need WPF.
    private sealed class FixedWidthTextMeasurer : ITextMeasurer
    {
        public TextMeasureResult Measure(ReadOnlySpan<char> text, ImmutableFont font) => Measure(text.ToString(), font);
        public TextMeasureResult Measure(string text, ImmutableFont font) => new(text.Length * 6, font.Size * 0.8, font.Size * 0.2, 0);
        public Size MeasureText(ReadOnlySpan<char> text, ImmutableFont font) => MeasureText(text.ToString(), font);
        public Size MeasureText(string text, ImmutableFont font) => new(text.Length * 6, font.Size);
        public Size MeasureText(string text, Size availableSize, ImmutableFont font, TextWrapping wrapping, TextTrimming textTrimming) => MeasureText(text, font);
    }

    // A presentation the host has open with a page holding a stacked column chart over the static
    // sample data (or that data changed, or another chart), its project pipeline and a window's selection pipeline, and the command container
    // with the label visibility and label decimals handlers as the generated registrations name them.
    internal sealed class Session : IDisposable
    {
        private readonly Container _container = new();
        private readonly Scope _scope;

        public Session(PageObjectKey key, Func<DenseDataStorage, DenseDataStorage> data = null, IPlotDefinition lines = null)
        {
            IPresentation presentation = new HostDeck(HostDeck.Slide(256, 1)).Presentation;
            var project = new ProjectInitializer(FakeHost.Create<ILegacyMigration>(),
                FakeHost.Create<IColorEnvironment>(("ColorSchemes", new List<IResourceColorScheme>()))).Initialize(presentation);
            var calibri = new SystemFontFamilyReference(ImmutableFontFamily.Default, FontFamilyKey.Create(ImmutableFontFamily.Default), "Calibri");
            var systemFonts = FakeHost.Create<IFontRepository>(("Fonts", ImmutableArray.Create(calibri)),
                ("ResolveReference", new Func<FontFamilyKey, Maybe<SystemFontFamilyReference>>(x => x == calibri.Key ? calibri : Maybe<SystemFontFamilyReference>.Empty)));
            var fonts = new PresentationSessionFontRepositoryFactory(systemFonts).Create(presentation);
            var flags = new FlagRepository();
            var processes = new ProjectPipelineProcessFactory2(flags, new SyntaxTreeRenderer(new FixedWidthTextMeasurer(), flags),
                new ThemeColorVariationGenerator(), FakeHost.Create<Dratanor.Oak.Core.Configuration.IConfiguration>(), new DesignFactory());

            var service = StaticDataService.Create(DataServiceKey.CreateUnique(),
                new EmbeddedData((data ?? (x => x))(StaticChartDataReader.Instance.Read().ToDenseDataStorage()), 1, 1));
            var plot = lines ?? StackedBarWithLinePlotDefinition.CreateVertical(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
                UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique)).WithKey(PlotDefinitionKey.CreateUnique());
            var chart = ChartObject.Create(key, service.Key, CustomPositionDefinition.Create(100, 80, 400, 300),
                ModifierCollection.Empty, ChartStructure.Create(plot, DimensionDirection.Row), TagCollection.Create(), LocalizationInfo.Invariant);
            var settings = new PageSettings(960, 540, new FontFamilyKey("Calibri"), PageSettingsMigrator.CreateDefaultPageColors(), null);
            project = project.WithDocument(Document.Create([Page.Create(PageKey.CreateUnique(), settings, chart)])).WithDataServices(service);

            ProjectPipeline = new ProjectPipeline(project, processes.CreateProcess(new ExternalReferenceResolverFactory(fonts)));
            Inspector = new ResultInspector(ProjectPipeline, new ResultInspection());
            var selection = new SelectionPipeline(ProjectPipeline, Inspector, new ApplicationLogger());

            _container.Options.DefaultScopedLifestyle = new AsyncScopedLifestyle();
            // The handlers as the composition registers them (the others' services are not here, so the container is
            // not verified as a whole).
            _container.Options.EnableAutoVerification = false;
            _container.Grunt_RegisterFrom_DratanorOakCoreAssembly();
            _container.RegisterInstance<IResultInspector>(Inspector);
            _container.RegisterInstance<IResultInspection>(Inspector.Inspection);
            _scope = AsyncScopedLifestyle.BeginScope(_container);

            Commands = new StatefulCommandHandlerContainer<ICommandContext>(
                commands => () => new PowerPointCommandContext(selection, ProjectPipeline, History, commands),
                new ScopedDependencyFactory(_scope),
                new NoProgressDisplay(),
                new EmptyMetricsTracker(),
                new CommandEvaluatorResolver(new NoLicenceYet()),
                new AsyncCommandHandlerAdapterProvider(new DefaultTopLevelExceptionHandler()));
        }

        public ProjectPipeline ProjectPipeline { get; }
        public ResultInspector Inspector { get; }
        public HistoryStack History { get; } = new();
        public StatefulCommandHandlerContainer<ICommandContext> Commands { get; }

        public PlotDefinitionKey Plot(PageObjectKey key) =>
            Inspector.FindPageObjectResult<ChartObjectResult>(key)!.PlotDefinitions.Single().PlotDefinitionKey;

        public int TotalLabels(PageObjectKey key) =>
            Inspector.FindPageObjectResult<ChartObjectResult>(key)!.Package.FindBySelector(new TotalLabelSelector()).Count();

        public void Dispose()
        {
            _scope.Dispose();
            _container.Dispose();
        }
    }

    [Fact]
    public void The_total_labels_toggle_shows_the_stacked_charts_totals_through_its_command_and_reads_them_back()
    {
        var key = PageObjectKey.CreateUnique();
        using var session = new Session(key);
        var toggle = new BarTotalLabelsToggleVM(session.Plot(key), key, session.Commands);
        toggle.Update(session.ProjectPipeline.LastResult);
        Assert.Equal(0, session.TotalLabels(key));
        Assert.False(toggle.State);

        toggle.State = true;

        // One total label a category, laid out in the chart; one history step.
        Assert.True(session.TotalLabels(key) > 0);
        Assert.Equal(1, session.History.CurrentCount);
        toggle.Update(session.ProjectPipeline.LastResult);
        Assert.True(toggle.State);

        toggle.State = false;
        Assert.Equal(0, session.TotalLabels(key));

        session.History.Undo();
        toggle.Update(session.ProjectPipeline.LastResult);
        Assert.True(toggle.State);
    }

    [Fact]
    public void The_category_axis_toolbox_date_range_shows_the_charts_dates_and_sets_the_range_picked()
    {
        // The sample's three categories (the first row's cells after its corner) become the first days of
        // three months.
        var first = new DateTime(2026, 1, 1);
        DenseDataStorage Dated(DenseDataStorage storage)
        {
            for (var column = 1; column < storage.Columns.Length; column++)
                storage = storage.SetCell(new CellDataKey(storage.Columns[column].Key, storage.Rows[0].Key), new ContentCell(
                    Text.FromInline(new DateTimeRun(new DateTimeInvariant(first.AddMonths(column - 1), DateTimeInvariantFormat.ISO8601), TextStyle.Empty)), InteriorStyle.Empty, null));
            return storage;
        }

        var key = PageObjectKey.CreateUnique();
        // A line chart with an automatic category axis, as the plot definition factory makes charts: the
        // axis turns to dates where the categories are dates.
        var lines = LinePlotDefinition.CreateHorizontal(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
            UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique)).WithCategoryAxis(AutomaticCategoryAxisSettings.Create());
        using var session = new Session(key, Dated, lines.WithKey(PlotDefinitionKey.CreateUnique()));
        var picker = new DateCategoryAxisRangePickerVM(new PlotInspector(session.ProjectPipeline, new PlotInspection(new ResultInspection())), session.Commands);
        picker.Set(key, session.Plot(key));

        // The arranged date axis runs from the first category's date to the last one's.
        Assert.Equal((first, first.AddMonths(2)), (picker.Content.Start, picker.Content.End));

        // A range picked one end after the other, as the picker's two date fields send it.
        picker.Content.Start = first.AddMonths(-1);
        picker.Content.End = first.AddMonths(5);

        // The chart's date axis now runs over the dates picked, both set as manual values, and the chart is laid
        // out anew over that range (a line chart's date axis is continuous: no level to round its ends to).
        var axis = (DateCategoryAxisSettings)((IPlotDefinitionWithCategoryAxis)session.Inspector.FindPageObjectResult<ChartObjectResult>(key)!.ChartObject.Structure.PlotDefinition).CategoryAxis;
        Assert.Equal((first.AddMonths(-1), AxisValueMode.Manual), (axis.MinValue.Value, axis.MinValue.Mode));
        Assert.Equal((first.AddMonths(5), AxisValueMode.Manual), (axis.MaxValue.Value, axis.MaxValue.Mode));
        var arranged = new PlotInspection(new ResultInspection()).GetPlotInfo(session.ProjectPipeline.LastResult, key, session.Plot(key))
            .PlotControlArrangeData.VectorPackages.Select(x => (x.Space as ICategoricalPlotSpace)?.CategoryAxis).OfType<DateCategoryAxis>().Single();
        Assert.Equal((first.AddMonths(-1), first.AddMonths(5)), (arranged.MinValue, arranged.MaxValue));
    }

    [Fact]
    public void Automatic_category_axis_settings_created_as_legacy_turn_into_a_date_axis_with_the_legacy_granularity()
    {
        // Settings made with version 0, as a legacy payload carries, keep that version.
        var legacy = AutomaticCategoryAxisSettings.Create(true, GridLines.Invisible, Dratanor.Oak.Core.Enums.TickmarkPosition.Outside, true,
            ModableValue<IColorPointer>.Inherit(ColorPointer.FromRgb(80, 80, 80)),
            ModableValue<IColorPointer, LinkedColorMode>.Create(ColorPointer.FromRgb(80, 80, 80), LinkedColorMode.Inherit),
            AxisPlacement.Origo, 0, CategoryAxisPreferredMode.Automatic, null);

        Assert.IsType<LegacyDateCategoryAxisGranularity>(legacy.ToDateCategoryAxisSettings().Granularity);
    }
}
