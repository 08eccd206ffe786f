using System.Text;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Grunt.OutputAdapters.PowerPoint;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Serialization;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Serialization;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// A presentation saved by the older persistence (the project as one package in the custom XML, the shapes tagged with
/// their page object's key only) migrated as the project initializer migrates it, with the serialization and tag stores
/// composed as the add-in's registrators compose them.
/// </summary>
public sealed class LegacyMigrationTests
{
    private const string OlderNamespace = "http://schemas.example/Grunt/Serialization";

    private sealed class NoTimestamp : ITimestampProvider
    {
        public bool TryGetTimestamp(out long timestamp) { timestamp = 0; return false; }
    }

    [Fact]
    public void A_page_object_of_the_older_package_moves_into_the_tags_of_its_shape_and_the_package_goes()
    {
        var analyser = new GruntTypeAnalyser();
        // The one assembly's type model already holds the package's serializer.
        var serialization = new SerializationService(new DratanorTypeModelRegistrator(new RootTypeModelProvider(new TypeModel(analyser)), analyser, []));
        var environment = FakeHost.Create<IEnvironment>(("GetCurrentVersion", new Func<AppVersion>(() => new AppVersion(2026, 2, "r", 4, 1))));
        var pageObjectTags = new PageObjectTagSynchronizerFactory(new TagSynchronizerFactory(new TagSerializer(serialization)),
            new PageObjectResourceDataFactory(new ProjectInspection()), environment);

        // The older document: an agenda chapter in the package (data storages are written only in binary, so the
        // package, written as XML, holds an object without one), its shape tagged with the chapter's key.
        var chapter = AgendaChapterObject.Create(PageObjectKey.CreateUnique(), new ChapterLevel(1), LocalizationInfo.Invariant);
        chapter = chapter.WithData(chapter.Data with { Title = Text.FromString("Quarterly review") });
        var project = Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), chapter));
        string package;
        using (var stream = new MemoryStream())
        {
            serialization.Serialize(new XmlSerializationWithNamespaceIOFactory(OlderNamespace, new NoTimestamp()), stream,
                new SerializationPackage(project, new System.Version(20, 19, 0)));
            package = Encoding.UTF8.GetString(stream.ToArray());
        }
        var shapeTags = new Dictionary<string, string> { ["GRUNT-PAGEOBJECT"] = chapter.Key.ToSerializedString() };
        var shape = HostWindow.Box(7, 10, 20, 300, 200);
        FakeHost.Of(shape).Members["Tags"] = HostDeck.HostTags(shapeTags);
        var deck = new HostDeck(HostDeck.Slide(256, 1, shape));
        var deleted = new List<string>();
        var customXml = FakeHost.Create<ICustomXml>(
            ("Get", (Func<string, CustomXmlNode[]>)(ns => ns == OlderNamespace && !deleted.Contains("part-1") ? [new CustomXmlNode("part-1", ns, package)] : [])),
            ("Delete", (Action<string>)deleted.Add));
        var presentation = FakeHost.Create<IPresentation>(("CustomXml", customXml), ("Slides", ((IPresentation)deck.Presentation).Slides),
            ("CustomerData", FakeHost.Create<ICustomerData>(("Get", (Func<CustomXmlNode[]>)(() => [])))));

        new LegacyMigration(serialization, pageObjectTags, new PageObjectResourceDataFactory(new ProjectInspection())).MigrateFromLegacy(presentation);

        var migrated = pageObjectTags.Create(((IPresentation)deck.Presentation).Slides.Single().Shapes.Single().Tags).Load();
        var migratedChapter = Assert.IsType<AgendaChapterObject>(migrated.PageObject);
        Assert.Equal(chapter.Key, migratedChapter.Key);
        Assert.Equal("Quarterly review", migratedChapter.Data.Title.ToPlainText());
        Assert.Equal(["part-1"], deleted);
    }
}
