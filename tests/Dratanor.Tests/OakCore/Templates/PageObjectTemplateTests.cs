using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Foundation;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.Templates;
using Dratanor.Serialization;
using Dratanor.Tests.PowerPoint;
using Grunt.OutputAdapters.PowerPoint.Templates;
using Xunit;

namespace Dratanor.Tests.OakCore.Templates;

/// <summary>
/// A page object saved as a template into a local template folder: the folder then lists it under
/// the name it was saved with, and the template read back holds the same page object.
/// </summary>
public sealed class PageObjectTemplateTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "h17-templates-" + Guid.NewGuid());

    public void Dispose()
    {
        if (Directory.Exists(_folder))
            Directory.Delete(_folder, recursive: true);
    }

    // Composed as the add-in's composition registrator does it.
    private static SerializationService Serialization()
    {
        var analyser = new GruntTypeAnalyser();
        return new SerializationService(new DratanorTypeModelRegistrator(new RootTypeModelProvider(new TypeModel(analyser)), analyser, []));
    }

    private static IEnvironment Environment() => FakeHost.Create<IEnvironment>(
        ("GetCurrentVersion", new Func<AppVersion>(() => new AppVersion(2026, 2, "Release", 4, 1))),
        ("GetStoredLicense", new Func<StoredLicenseData>(() => new StoredLicenseData(null, "ada@example.invalid", "Ada Lovelace", null, null, null, null))));

    private static AgendaChapterObject Chapter()
    {
        var chapter = AgendaChapterObject.Create(PageObjectKey.CreateUnique(), new ChapterLevel(1), LocalizationInfo.Invariant);
        return chapter.WithData(chapter.Data with { Title = Text.FromString("Quarterly review") });
    }

    private async Task<ITemplatePointer[]> Listed(LocalFolderTemplateSource source)
    {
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
        var source = new LocalFolderTemplateSource(new AbsoluteFilePath(_folder), "My templates", TemplateSourcePermission.Full);
        var crate = new LocalTemplateSourceCrate(LocalCrateKey.Create(_folder), "My templates", source);
        var chapter = Chapter();

        await new TemplateSaver(serialization, new FileSystem(), Environment())
            .Save("Review chapter", new PageObjectResourceData(chapter, Maybe<Dratanor.Data.DataServices.IDataService>.Empty, []), crate);

        var pointer = Assert.IsType<LocalGrxTemplatePointer>(Assert.Single(await Listed(source)));
        Assert.Equal("Review chapter", pointer.MetaData.DisplayName);
        Assert.Equal("Ada Lovelace", pointer.MetaData.Author);
        Assert.True(pointer.IsDeletable);

        var template = Assert.IsType<PageObjectResourceDataTemplate>(await new LocalGrxTemplateResolver(serialization, new FileSystem()).GetTemplate(pointer));
        var read = Assert.IsType<AgendaChapterObject>(template.ResourceData.PageObject);
        Assert.Equal(chapter.Key, read.Key);
        Assert.Equal(chapter.Data.ChapterLevel, read.Data.ChapterLevel);
        Assert.Equal("Quarterly review", read.Data.Title.ToPlainText());
    }

    [Fact]
    public async Task Templates_cannot_be_saved_to_a_source_that_is_not_a_local_folder()
    {
        var crate = FakeHost.Create<ITemplateSourceCrate>(("Source", FakeHost.Create<ITemplateSource>()));

        await Assert.ThrowsAsync<NotSupportedException>(() => new TemplateSaver(Serialization(), new FileSystem(), Environment())
            .Save("Review chapter", new PageObjectResourceData(Chapter(), Maybe<Dratanor.Data.DataServices.IDataService>.Empty, []), crate));
        Assert.False(Directory.Exists(_folder));
    }
}
