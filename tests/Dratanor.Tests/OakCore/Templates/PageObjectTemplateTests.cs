/*
 * Saves an agenda chapter page object as a template into a temporary local folder and checks it
 * through the template machinery: listing the folder's pointers, resolving a pointer back to a
 * template, and inserting that template through a command container. Saving and reading use
 * serialization composed the same way, so the file round-trips. Session wires a one-page project
 * pipeline, a selection pipeline, a history stack and a SimpleInjector container scope into a
 * command handler container. An insertion therefore runs as a command and becomes a history step.
 * Each test instance gets its own folder, which Dispose deletes.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.History;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Pipelines;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Upgrades;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.Templates;
using Dratanor.Serialization;
using Dratanor.Tests.Adapter;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using Grunt.OutputAdapters.PowerPoint.Templates;
using SimpleInjector;
using SimpleInjector.Lifestyles;
using Xunit;

namespace Dratanor.Tests.OakCore.Templates;

/// <summary>
/// A page object saved as a template into a local template folder: the folder then lists it under
/// the name it was saved with, the template read back holds the same page object, and inserting it
/// places a new, upgraded copy of it on the active page.
/// </summary>
public sealed class PageObjectTemplateTests : IDisposable
{
    /// <summary>
    /// A new GUID per instance keeps folders apart, and xUnit creates one instance per test, so
    /// each test starts without a folder.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "h17-templates-" + Guid.NewGuid());

    public void Dispose()
    {
        // The folder may never have been created, as in the refused-save test, so its existence is
        // checked before it is deleted with its contents.
        if (Directory.Exists(_folder))
            Directory.Delete(_folder, recursive: true);
    }

    // Composed as the add-in's composition registrator does it.
    private static SerializationService Serialization()
    {
        // The same analyser instance is given both to the type model and to the registrator.
        var analyser = new GruntTypeAnalyser();
        return new SerializationService(new DratanorTypeModelRegistrator(new RootTypeModelProvider(new TypeModel(analyser)), analyser, []));
    }

    /// <summary>
    /// The environment answers only these two members. The stored licence's name is what the
    /// listing test reads back as the template's author.
    /// </summary>
    private static IEnvironment Environment() => FakeHost.Create<IEnvironment>(
        ("GetCurrentVersion", new Func<AppVersion>(() => new AppVersion(2026, 2, "Release", 4, 1))),
        ("GetStoredLicense", new Func<StoredLicenseData>(() => new StoredLicenseData(null, "ada@example.invalid", "Ada Lovelace", null, null, null, null))));

    private static AgendaChapterObject Chapter()
    {
        var chapter = AgendaChapterObject.Create(PageObjectKey.CreateUnique(), new ChapterLevel(1), LocalizationInfo.Invariant);
        // The title is set so that the read-back chapter and the inserted copies can be compared
        // by plain text.
        return chapter.WithData(chapter.Data with { Title = Text.FromString("Quarterly review") });
    }

    private async Task<ITemplatePointer[]> Listed(LocalFolderTemplateSource source)
    {
        // Resolves the folder's templates with a blank filter and drains the asynchronous pointer
        // stream into an array.
        var container = new LocalFolderGrxTemplatePointerResolver(new FileSystem()).GetTemplates(FunctionalList.Create<ITemplateSource>(source), TemplateFilter.Blank);
        var pointers = new List<ITemplatePointer>();
        await foreach (var pointer in container.TemmplatePointers)
            pointers.Add(pointer);
        return [.. pointers];
    }

    [Fact]
    public async Task A_page_object_saved_as_a_template_is_listed_by_its_name_and_read_back_the_same()
    {
        var serialization = Serialization();
        // The source is a local folder with full permission, wrapped in a crate keyed by the same
        // folder.
        var source = new LocalFolderTemplateSource(new AbsoluteFilePath(_folder), "My templates", TemplateSourcePermission.Full);
        var crate = new LocalTemplateSourceCrate(LocalCrateKey.Create(_folder), "My templates", source);
        var chapter = Chapter();

        // Saved with no data service, so only the page object goes into the file.
        await new TemplateSaver(serialization, new FileSystem(), Environment())
            .Save("Review chapter", new PageObjectResourceData(chapter, Maybe<Dratanor.Data.DataServices.IDataService>.Empty, []), crate);

        // The folder holds exactly the one saved template, listed as a local pointer.
        var pointer = Assert.IsType<LocalGrxTemplatePointer>(Assert.Single(await Listed(source)));
        Assert.Equal("Review chapter", pointer.MetaData.DisplayName);
        Assert.Equal("Ada Lovelace", pointer.MetaData.Author);
        Assert.True(pointer.IsDeletable);

        // Reads the file back with the same serialization the saver used.
        var template = Assert.IsType<PageObjectResourceDataTemplate>(await new LocalGrxTemplateResolver(serialization, new FileSystem()).GetTemplate(pointer));
        var read = Assert.IsType<AgendaChapterObject>(template.ResourceData.PageObject);
        // The key survives the round trip unchanged, because only insertion gives new keys.
        Assert.Equal(chapter.Key, read.Key);
        Assert.Equal(chapter.Data.ChapterLevel, read.Data.ChapterLevel);
        Assert.Equal("Quarterly review", read.Data.Title.ToPlainText());
    }

    [Fact]
    public async Task Templates_cannot_be_saved_to_a_source_that_is_not_a_local_folder()
    {
        // The crate's source is a bare fake rather than a LocalFolderTemplateSource.
        var crate = FakeHost.Create<ITemplateSourceCrate>(("Source", FakeHost.Create<ITemplateSource>()));

        await Assert.ThrowsAsync<NotSupportedException>(() => new TemplateSaver(Serialization(), new FileSystem(), Environment())
            .Save("Review chapter", new PageObjectResourceData(Chapter(), Maybe<Dratanor.Data.DataServices.IDataService>.Empty, []), crate));
        // The refusal comes before anything is written, so the temporary folder was never created.
        Assert.False(Directory.Exists(_folder));
    }

    // No licence state has arrived: every capability evaluator stays disabled.
    private sealed class NoLicenceYet : ILicenseCapabilityEvaluatorFactory
    {
        /// <summary>
        /// Every capability is refused, so no command gated by a licence capability can execute.
        /// </summary>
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

    // The host's progress display.
    private sealed class NoProgressDisplay : IProgressRecorder
    {
        /// <summary>
        /// Recordings accept every report and drop it.
        /// </summary>
        private sealed class Recording : IProgressRecording
        {
            public void Report(ProgressState progress) { }
            public void Dispose() { }
        }

        public IProgressRecording Record() => new Recording();
    }

    // The project's pages, results without rendering.
    private sealed class PagesOnly : IProcess<Project, ProjectResult>
    {
        /// <summary>
        /// Resolves a project into a result holding the project and its document, with no page or
        /// data service results, which is enough for reading objects from LastResult.
        /// </summary>
        public ProjectResult Resolve(Project project) => new(project,
            new DataServiceCollectionResult(ImmutableDictionary<DataServiceKey, DataServiceResult>.Empty),
            new DocumentResult(project.Document, FunctionalList<PageResult>.Empty));
    }

    /// <summary>
    /// The upgrader over each page object kind's upgrading. It is built anew per call, so the
    /// assertions compare against a fresh instance.
    /// </summary>
    private static PageObjectUpgrader Upgrader() => new(new TableObjectUpgrading(), new ChartObjectUpgrading(), new GanttObjectUpgrading(),
        new ChartLegendObjectUpgrading(), new AgendaChapterObjectUpgrading(), new AgendaTableOfContentObjectUpgrading());

    // The page object cloner over the cloners it takes (007 registers them, but for the chart series and auxiliary shape ones).
    internal static PageObjectUniqueCloner PageObjectCloner()
    {
        // Structure dimension keys are shared by the Gantt column and activity cloners, and one
        // target cloner is shared by the plot and style cloners.
        var structureKeys = UniqueKeyGenerator.Create(StructureDimensionKey.CreateUnique);
        var targets = new StaticCustomizationTargetUniqueCloner();
        var valueSources = new ValueSourceUniqueCloner();
        var filters = new FilterArrayUniqueCloner(new FilterUniqueCloner(UniqueKeyGenerator.Create(FilterKey.CreateUnique), valueSources));
        // This one plot cloner is used both inside the modifier cloner and directly by the page
        // object cloner.
        var plots = new PlotDefinitionUniqueCloner(UniqueKeyGenerator.Create(PlotDefinitionKey.CreateUnique),
            new AuxiliaryUniqueCloner(UniqueKeyGenerator.Create(ModifierAuxiliaryKey.CreateUnique)),
            new AuxiliaryShapeUniqueCloner(UniqueKeyGenerator.Create(AuxiliaryShapeKey.CreateUnique)),
            new ValueAxisUniqueCloner(UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique)), new PlotSeriesCloner(), targets);
        var gantt = new GanttStructureUniqueCloner(new GanttColumnUniqueCloner(structureKeys),
            new GanttMilestoneUniqueCloner(new GanttMilestonePositionUniqueCloner(), UniqueKeyGenerator.Create(GanttMilestoneKey.CreateUnique)),
            new GanttSwimlaneUniqueCloner(UniqueKeyGenerator.Create(GanttSwimlaneKey.CreateUnique),
                new GanttActivityUniqueCloner(new GanttProcessUniqueCloner(UniqueKeyGenerator.Create(GanttProcessKey.CreateUnique)), structureKeys)));
        // Each key kind gets its own unique generator, so cloned objects receive new keys rather
        // than the source's.
        return new PageObjectUniqueCloner(UniqueKeyGenerator.Create(PageObjectKey.CreateUnique),
            new ModifierCollectionUniqueCloner(new ModifierUniqueCloner(UniqueKeyGenerator.Create(ModifierKey.CreateUnique), filters, plots, valueSources)),
            plots, new TagUniqueCloner(UniqueKeyGenerator.Create(TagKey.CreateUnique), filters), new ChartSeriesDefinitionCloner(),
            new StaticTableObjectStyleCloner(targets), new StaticGanttObjectStyleCloner(targets), new ChartCategoryStructureCloner(), gantt);
    }

    // A window on one empty page of the presentation and the command container over it, as the output adapter joins them: a
    // PowerPoint command context over the window's selection pipeline, the project pipeline and the history stack, the
    // handlers of the insertion resolved from the scoped container, the upgrader under its switch-aware decorator (the SVG
    // rendering switch on).
    private sealed class Session : IDisposable
    {
        private readonly Container _container = new();
        private readonly Scope _scope;

        public Session()
        {
            // The project has a single 960 by 540 page keyed by ActivePage, and its results come
            // from PagesOnly, so nothing is rendered.
            Project = new ProjectPipeline(Oak.Core.DocumentModel.Project.Create(ProjectKey.CreateUnique(),
                Page.Create(ActivePage, new PageSettings(960, 540, new FontFamilyKey("Calibri"), PageSettingsMigrator.CreateDefaultPageColors(), null))), new PagesOnly());
            // Selection and the plot inspector each read results through their own inspector over
            // the same project pipeline.
            Selection = new SelectionPipeline(Project, new ResultInspector(Project, new ResultInspection()), new ApplicationLogger());
            // The async scoped lifestyle lets scoped registrations resolve inside the scope begun
            // below.
            _container.Options.DefaultScopedLifestyle = new AsyncScopedLifestyle();
            _container.RegisterInstance<IUniqueCloner<IPageObject>>(PageObjectCloner());
            // The configuration reports only the RenderSvg switch as enabled.
            _container.RegisterInstance<IPageObjectUpgrader>(new ConfigurablePageObjectUpgrader(Upgrader(), FakeHost.Create<Dratanor.Oak.Core.Configuration.IConfiguration>(("IsEnabled", (Func<string, bool>)(key => key == "RenderSvg")))));
            _container.RegisterInstance<IUniqueKeyGenerator<DataServiceKey>>(UniqueKeyGenerator.Create(DataServiceKey.CreateUnique));
            // The window fake reports the active page, so that is the page insertions target.
            _container.RegisterInstance(FakeHost.Create<IWindow>(("ActivePageKey", (PageKey?)ActivePage)));
            _container.RegisterInstance(new HostWindow().Window);
            _container.RegisterInstance<IPageObjectPositioning>(new PageObjectPositioning());
            // Scoped, so every scope builds its own inspector over the session's project pipeline.
            _container.Register<IPlotDefinitionInspector>(() => new PlotDefinitionInspector(new ResultInspector(Project, new ResultInspection())), Lifestyle.Scoped);
            // The handlers as the composition registers them (the others' services are not here, so the container is
            // not verified as a whole).
            _container.Options.EnableAutoVerification = false;
            _container.Grunt_RegisterFrom_DratanorOakCoreAssembly();
            // The scope begins only after all registrations, because SimpleInjector locks the
            // container on its first resolve. It lives until Dispose.
            _scope = AsyncScopedLifestyle.BeginScope(_container);
            // Every command gets a context over the same selection, project and history. Handlers
            // come from the scope, licence checks always refuse, and progress and metrics go
            // nowhere.
            Commands = new StatefulCommandHandlerContainer<ICommandContext>(
                commands => () => new PowerPointCommandContext(Selection, Project, History, commands),
                new ScopedDependencyFactory(_scope), new NoProgressDisplay(), new EmptyMetricsTracker(), new CommandEvaluatorResolver(new NoLicenceYet()),
                new AsyncCommandHandlerAdapterProvider(new DefaultTopLevelExceptionHandler()));
        }

        public PageKey ActivePage { get; } = PageKey.CreateUnique();
        public ProjectPipeline Project { get; }
        public SelectionPipeline Selection { get; }
        public HistoryStack History { get; } = new();
        public StatefulCommandHandlerContainer<ICommandContext> Commands { get; }

        /// <summary>
        /// Reads the active page's objects from the last project result, which reflects every
        /// insertion and undo.
        /// </summary>
        public IPageObject[] Objects => [.. Project.LastResult.Project.Document.Pages.Single(x => x.Key == ActivePage).Objects];

        public void Dispose()
        {
            // The scope is disposed before the container that owns it.
            _scope.Dispose();
            _container.Dispose();
        }
    }

    // A chapter stored by an older version, saved as a template and read back from the folder.
    private async Task<(AgendaChapterObject Chapter, ITemplate Template)> SavedOldChapter()
    {
        var serialization = Serialization();
        var source = new LocalFolderTemplateSource(new AbsoluteFilePath(_folder), "My templates", TemplateSourcePermission.Full);
        // The version is cleared to empty so that the stored chapter has upgrades pending, which
        // insertion has to apply.
        var chapter = Chapter().WithVersion(ObjectVersion.Empty);
        await new TemplateSaver(serialization, new FileSystem(), Environment())
            .Save("Old chapter", new PageObjectResourceData(chapter, Maybe<IDataService>.Empty, []), new LocalTemplateSourceCrate(LocalCrateKey.Create(_folder), "My templates", source));
        // Returns the chapter as created, together with the template resolved from the single
        // pointer in the folder.
        return (chapter, await new LocalGrxTemplateResolver(serialization, new FileSystem()).GetTemplate(Assert.Single(await Listed(source))));
    }

    [Fact]
    public async Task A_saved_template_inserted_twice_places_two_new_upgraded_copies_on_the_active_page()
    {
        var (chapter, template) = await SavedOldChapter();
        using var session = new Session();
        var inserter = new PageObjectResourceDataTemplateInserter(session.Commands);
        Assert.True(inserter.CanInsert(template));

        // Inserted twice with different formatting, each time without placement and keeping the
        // template connection.
        await inserter.Insert(template, allowPlacement: false, breakTemplateConnection: false, TemplateInsertFormatting.KeepSourceFormatting);
        await inserter.Insert(template, allowPlacement: false, breakTemplateConnection: false, TemplateInsertFormatting.UseDestinationTheme);

        // Two copies under keys of their own, each brought to the current version; the last one inserted is selected.
        var copies = session.Objects.Select(Assert.IsType<AgendaChapterObject>).ToArray();
        Assert.Equal(2, copies.Length);
        // A set of three keys: each copy differs from the stored chapter and from the other copy.
        Assert.Equal(3, new[] { chapter.Key, copies[0].Key, copies[1].Key }.Distinct().Count());
        // An empty list of available upgrades means the copy is at the current version.
        Assert.All(copies, copy => Assert.Empty(Upgrader().GetAvailableUpgrades(copy)));
        Assert.All(copies, copy => Assert.Equal(("Quarterly review", chapter.Data.ChapterLevel), (copy.Data.Title.ToPlainText(), copy.Data.ChapterLevel)));
        Assert.Equal(copies[1].Key, Assert.Single(session.Selection.LastResult.Selection.PageObjectSelections).PageObjectKey);
        // The template keeps its own object as it was stored.
        Assert.Equal(chapter.Key, ((PageObjectResourceDataTemplate)template).ResourceData.PageObject.Key);
        // The stored object still has upgrades pending, so the upgrade was applied to the copies
        // only.
        Assert.NotEmpty(Upgrader().GetAvailableUpgrades(((PageObjectResourceDataTemplate)template).ResourceData.PageObject));

        // Each insertion is one step of the history: undo takes back the second copy only.
        session.History.Undo();
        Assert.Equal(copies[0].Key, Assert.Single(session.Objects).Key);
    }

    [Fact]
    public async Task An_unknown_formatting_is_refused_before_anything_is_inserted()
    {
        var (_, template) = await SavedOldChapter();
        using var session = new Session();

        // The cast value 7 is a formatting the inserter rejects, and the exception comes before
        // any command changes the project.
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => new PageObjectResourceDataTemplateInserter(session.Commands)
            .Insert(template, allowPlacement: false, breakTemplateConnection: false, (TemplateInsertFormatting)7));
        // No object was placed and no history step was recorded.
        Assert.Empty(session.Objects);
        Assert.Null(session.History.CurrentStep);
    }
}
