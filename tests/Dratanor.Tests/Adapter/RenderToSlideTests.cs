using System.Globalization;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Tables;
using Dratanor.Grunt.OutputAdapters.PowerPoint;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Library.IO;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Serialization;
using Dratanor.Tests.OakCore.Session;
using Dratanor.Tests.PowerPoint;
using Xunit;
using MSO = Microsoft.Office.Core;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The output adapter over a presentation the host has open: the project binder the session builds
/// for it binds each slide to a page, and a page object that the project gains is drawn into a
/// shape of the slide (placed at the object's bounds, its picture the rendered drawing, its data in
/// the shape's tags); a presentation opened again reads its objects back from those tags.
/// </summary>
public sealed class RenderToSlideTests
{
    /// <summary>A host slide whose shapes the host adds to, one id after another, as AddShape does.</summary>
    private sealed class HostSlide
    {
        /// <summary>
        /// The slide's own shape list from HostDeck, so shapes appended by Add are the ones the
        /// adapter sees on the slide.
        /// </summary>
        public readonly List<PPT.Shape> Shapes;
        /// <summary>
        /// Each added shape's tag store, which the adapter writes through the shape's Tags member
        /// and the tests read or pre-fill directly.
        /// </summary>
        public readonly Dictionary<PPT.Shape, Dictionary<string, string>> Tags = new();
        /// <summary>
        /// The text of the file last given to a shape's fill as its picture; a shape that was never
        /// drawn has no entry.
        /// </summary>
        public readonly Dictionary<PPT.Shape, string> Pictures = new();
        /// <summary>
        /// Backing store for the slide's Tags member, wired in the constructor.
        /// </summary>
        public readonly Dictionary<string, string> SlideTags = new();
        public readonly PPT.Slide Slide;

        public HostSlide()
        {
            // Slide id 256 at index 1, the same id the other tests use for the deck's first slide.
            Slide = HostDeck.Slide(256, 1);
            Shapes = HostDeck.ShapesOf(Slide);
            FakeHost.Of(Slide).Members["Tags"] = HostDeck.HostTags(SlideTags);
            // Routes the adapter's AddShape calls into Add, ignoring the auto-shape type, so every
            // shape the binder creates is recorded here.
            FakeHost.Of(Slide.Shapes).Members["AddShape"] = (Func<MSO.MsoAutoShapeType, float, float, float, float, PPT.Shape>)((_, left, top, width, height) => Add(left, top, width, height));
        }

        /// <summary>
        /// The id is 100 plus the current shape count, so on an empty slide the first shape gets
        /// 100 and the next one 101.
        /// </summary>
        public PPT.Shape Add(float left, float top, float width, float height)
        {
                var tags = new Dictionary<string, string>();
                // Declared before the fill so the picture lambda can capture it; the lambda runs
                // only after the assignment below, so by then it indexes the real shape.
                PPT.Shape shape = null;
                // Reads the file at the moment UserPicture is called, which keeps its content even
                // if the file is removed afterwards.
                var fill = FakeHost.Create<PPT.FillFormat>(("UserPicture", (Action<string>)(path => Pictures[shape] = File.ReadAllText(path))));
                shape = FakeHost.Create<PPT.Shape>(("Id", 100 + Shapes.Count), ("Name", "Rectangle"), ("Type", (MSO.MsoShapeType)1),
                    ("Left", left), ("Top", top), ("Width", width), ("Height", height), ("Fill", fill),
                    ("Line", FakeHost.Create<PPT.LineFormat>()), ("Tags", HostDeck.HostTags(tags)),
                    ("Glow", FakeHost.Create<MSO.GlowFormat>()), ("Reflection", FakeHost.Create<MSO.ReflectionFormat>()), ("SoftEdge", FakeHost.Create<MSO.SoftEdgeFormat>()),
                    ("ThreeD", FakeHost.Create<PPT.ThreeDFormat>()), ("Shadow", FakeHost.Create<PPT.ShadowFormat>()));
                // Registered before the shape is returned, so tests can look up its tags at once.
                Tags[shape] = tags;
                Shapes.Add(shape);
                return shape;
        }
    }

    // Tables in the plain design: no design adds to their cells.
    private static readonly Dratanor.Oak.Core.Designs.IDesignFactory Plain = FakeHost.Create<Dratanor.Oak.Core.Designs.IDesignFactory>(("Table",
        FakeHost.Create<Dratanor.Oak.Core.Designs.ITableObjectDesignFactory>(("GetDesign", (Func<DesignKey, TableObjectKind, Dratanor.Oak.Core.Designs.ITableObjectDesign>)((_, _) =>
            FakeHost.Create<Dratanor.Oak.Core.Designs.ITableObjectDesign>())))));

    /// <summary>
    /// Returns the data service together with the table because the project must hold the service
    /// before the table's process resolves.
    /// </summary>
    private static (TableObject Table, IDataService Service) EmptyTable(Rectangle bounds)
    {
        // A 2 by 2 table with no cell text.
        var data = EmbeddedData.CreateEmpty(2, 2);
        var service = PushDataService.Create(DataServiceKey.CreateUnique(), new ExternalData(((IDenseDataStorageProvider)data).DenseDataStorage, DateTime.UtcNow));
        // The column and row structure is derived from the data's own columns and rows with
        // deterministic keys, so it matches the cells the service exposes.
        var structure = new Structure(Structure.Default.ColumnStructure.GenerateDerived(data.Columns, Structure.GenerateDeterministicStructureKey),
            Structure.Default.RowStructure.GenerateDerived(data.Rows, Structure.GenerateDeterministicStructureKey), Structure.CurrentVersion);
        var table = TableObject.Create(PageObjectKey.CreateUnique(), LocalizationInfo.Invariant)
            .WithDataSourceKey(service.Key).WithStructure(structure).WithPosition(CustomPositionDefinition.Create(bounds));
        return (table, service);
    }

    /// <summary>The master's theme: Calibri for body text, and ten colours numbered by their scheme index.</summary>
    internal static void Theme(HostDeck deck)
    {
        // The font and colour scheme hang off the layout's slide master, which is where the
        // adapter reads the theme.
        var calibri = FakeHost.Create<MSO.ThemeFont>(("Name", "Calibri"));
        // Colour index n has RGB n times 0x111111, so index 2 gives 0x222222.
        var colors = FakeHost.Create<MSO.ThemeColorScheme>(("Count", 10),
            ("Colors", (Func<MSO.MsoThemeColorSchemeIndex, MSO.ThemeColor>)(index => FakeHost.Create<MSO.ThemeColor>(("RGB", (int)index * 0x111111), ("ThemeColorSchemeIndex", index)))));
        var latin = FakeHost.Create<MSO.ThemeFonts>(("Item", new List<MSO.ThemeFont> { calibri }), ("Count", 1));
        // The single Calibri font list serves as both the major and the minor font.
        var fonts = FakeHost.Create<MSO.ThemeFontScheme>(("MajorFont", latin), ("MinorFont", latin));
        FakeHost.Of(deck.Layout.Design.SlideMaster).Members["Theme"] = FakeHost.Create<MSO.OfficeTheme>(("ThemeColorScheme", colors), ("ThemeFontScheme", fonts));
    }

    /// <summary>The adapter's binders for a presentation, composed as the add-in's registrator composes them.</summary>
    internal static IProjectBinder Bind(IProjectPipeline pipeline, Dratanor.PowerPoint.Augmentation.IPresentation presentation)
    {
        var analyser = new GruntTypeAnalyser();
        var serialization = new SerializationService(new DratanorTypeModelRegistrator(new RootTypeModelProvider(new TypeModel(analyser)), analyser, []));
        var tagSynchronizers = new TagSynchronizerFactory(new TagSerializer(serialization));
        var inspection = new ProjectInspection();
        var resourceData = new PageObjectResourceDataFactory(inspection);
        // A fixed version for the environment, which the page-object tag synchronizer receives.
        var environment = FakeHost.Create<IEnvironment>(("GetCurrentVersion", new Func<AppVersion>(() => new AppVersion(2026, 2, "r", 4, 1))));
        var pageObjectTags = new PageObjectTagSynchronizerFactory(tagSynchronizers, resourceData, environment);
        var fileSystem = new FileSystem();
        // The fixed-width measurer makes text measurement work without a UI toolkit.
        var graphics = new PowerPointSvgGraphics(fileSystem, new SvgElementsRenderer(new SvgFontNameGenerator(new SessionPipelineTests.FixedWidthTextMeasurer())));
        var configuration = FakeHost.Create<IRuntimeConfiguration>(("DefaultCulture", CultureInfo.InvariantCulture));
        var pageObjects = new PageObjectBinderFactory(graphics, FakeHost.Create<IUniqueCloner<IPageObject>>(),
            UniqueKeyGenerator.Create(PageObjectKey.CreateUnique), UniqueKeyGenerator.Create(Dratanor.Data.DataServices.DataServiceKey.CreateUnique),
            configuration, resourceData, pageObjectTags, new ErrorPageObjectFactory(), inspection, new ResultInspection(), fileSystem);
        var pages = new PageBinderFactory(pageObjects, new ShapePageObjectInfoFactory(pageObjectTags), new PageSettingsFactory(),
            UniqueKeyGenerator.Create(PageKey.CreateUnique), inspection);
        // Creating the project binder binds the presentation's slides straight away, which is why
        // the tests can inspect PageBinders and the project right after this call.
        return new ProjectBinderFactory(pages, tagSynchronizers, new PresentationWriteBufferFactory(), new DefaultTopLevelExceptionHandler(), environment)
            .CreateProjectBinder(pipeline, presentation);
    }

    [Fact]
    public void A_table_the_project_gains_is_drawn_into_a_shape_at_its_bounds_and_read_back_from_its_tags()
    {
        var host = new HostSlide();
        var deck = new HostDeck(host.Slide);
        Theme(deck);
        // The plain design factory keeps designs from adding anything to table cells.
        var (pipeline, inspector) = SessionPipelineTests.Open(deck.Presentation, Plain);
        var binder = Bind(pipeline, deck.Presentation);
        // The slide is bound to a page of the project.
        var page = Assert.Single(inspector.GetProject().Document.Pages);
        Assert.Equal(page.Key, Assert.Single(binder.PageBinders).Page.Key);
        // Binding alone draws nothing on the slide.
        Assert.Empty(host.Shapes);

        // A table of two empty columns and rows (text would need WPF to measure), pushed as a
        // command pushes it: on the session's pipeline, with the data service it reads.
        var (table, service) = EmptyTable(new Rectangle(100, 80, 400, 300));
        // The process is resolved against a project that already includes the service, then
        // pushed; the binder draws the result as the pipeline runs.
        pipeline.Push(new DictatePageObjectProcess(page.Key, table).Resolve(inspector.GetProject().WithDataServices(service)));

        var shape = Assert.Single(host.Shapes);
        var members = FakeHost.Of(shape).Members;
        // The rectangle's four numbers come back as Left, Top, Width and Height: (100, 80, 400,
        // 300).
        Assert.Equal((100f, 80f, 400f, 300f), ((float)members["Left"], (float)members["Top"], (float)members["Width"], (float)members["Height"]));
        Assert.Equal(MSO.MsoTriState.msoTrue, members["Visible"]);
        // The shape's picture is the SVG the graphics layer wrote to a file.
        Assert.StartsWith("<svg", host.Pictures[shape]);
        // The page-object tag holds the table's serialized key, which is what reopening relies on.
        Assert.Equal(table.Key.ToSerializedString(), host.Tags[shape]["GRUNT-PAGEOBJECT"]);

        // The presentation opened again: the slide's page and its table come back from the tags.
        var reopened = new HostDeck(host.Slide);
        // The fresh deck needs its own theme because Theme sets it on that deck's master.
        Theme(reopened);
        var (again, againInspector) = SessionPipelineTests.Open(reopened.Presentation, Plain);
        // Binding the reopened presentation is what reads the tags back into the project; the
        // returned binder is not needed here.
        Bind(again, reopened.Presentation);
        var read = Assert.Single(againInspector.GetProject().Document.Pages);
        Assert.Equal(page.Key, read.Key);
        var readTable = Assert.IsType<TableObject>(Assert.Single(read.Objects));
        // Key, position and data source key all survive the round trip through the tags.
        Assert.Equal((table.Key, table.Position, service.Key), (readTable.Key, readTable.Position, readTable.DataSourceKey));
        Assert.Equal(service.Key, Assert.Single(againInspector.GetProject().DataServices).Key);
        // Reopening reuses the existing shape and adds no new one.
        Assert.Single(host.Shapes);
    }

    [Fact]
    public void A_shape_whose_tags_cannot_be_read_becomes_an_error_object_at_its_place_and_is_left_as_it_is()
    {
        var host = new HostSlide();
        // The shape is added before the deck is built, so it is already on the slide when the
        // presentation opens.
        var shape = host.Add(30, 40, 200, 100);
        var key = PageObjectKey.CreateUnique();
        host.Tags[shape]["GRUNT-PAGEOBJECT"] = key.ToSerializedString();
        // The key tag can be read, but this value cannot be deserialized as a page object.
        host.Tags[shape]["GRUNT-X-PAGEOBJECT"] = "not a page object";
        var deck = new HostDeck(host.Slide);
        Theme(deck);
        // This overload of Open takes no design factory.
        var (pipeline, inspector) = SessionPipelineTests.Open(deck.Presentation);

        Bind(pipeline, deck.Presentation);

        // The unreadable shape still becomes a page object, and that object is an error object
        // that keeps the key from its tag.
        var error = Assert.IsType<ErrorPageObject>(Assert.Single(Assert.Single(inspector.GetProject().Document.Pages).Objects));
        Assert.Equal(key, error.Key);
        // The error object's position is taken from the shape's own Left, Top, Width and Height.
        Assert.Equal(CustomPositionDefinition.Create(30, 40, 200, 100), error.Position);
        // Nothing is drawn over the error shape, and its position is left unchanged.
        Assert.Empty(host.Pictures);
        Assert.Equal((30f, 40f), ((float)FakeHost.Of(shape).Members["Left"], (float)FakeHost.Of(shape).Members["Top"]));
    }

    [Fact]
    public void Error_objects_at_positions_close_to_each_other_are_one_key_in_a_hash_set()
    {
        var key = PageObjectKey.CreateUnique();
        var first = ErrorPageObject.Create(key, CustomPositionDefinition.Create(30, 40, 200, 100), new DataErrorPageObjectNotification(), null);
        // Math.BitIncrement gives the next double above 30.0, one unit in the last place away from
        // it.
        var second = ErrorPageObject.Create(key, CustomPositionDefinition.Create(Math.BitIncrement(30.0), 40, 200, 100), new DataErrorPageObjectNotification(), null);

        Assert.Equal(first, second);
        // The set keeps one element, so both objects also produce the same hash code.
        Assert.Single(new HashSet<ErrorPageObject> { first, second });
    }
}
