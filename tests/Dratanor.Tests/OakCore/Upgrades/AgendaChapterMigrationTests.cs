using Dratanor.Data.Infrastructure;
using Dratanor.Data.MigrationTypes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Xunit;

namespace Dratanor.Tests.OakCore.Upgrades;

/// <summary>
/// An agenda chapter stored by an older version, its texts in the older text content form and
/// without a level, read by the current version: each text moves to its current field and the
/// chapter gets the top level.
/// </summary>
public sealed class AgendaChapterMigrationTests
{
    // The chapter data as an older version wrote it: title, responsible and description at fields 0 to 2.
    public sealed class AgendaChapterDataV1
    {
        public ITextContentV1? Title;
        public ITextContentV1? Responsible;
        public ITextContentV1? Description;

        public sealed class Serializer : CompositeSerializer<AgendaChapterDataV1>
        {
            protected override void Configure()
            {
                RegisterMember<ITextContentV1>(0, nameof(Title));
                RegisterMember<ITextContentV1>(1, nameof(Responsible));
                RegisterMember<ITextContentV1>(2, nameof(Description));
            }
        }
    }

    // Composed as the add-in's composition registrator does it; the older version's serializer beside it.
    private static SerializationService Serialization(Action<TypeModel>? older = null)
    {
        var analyser = new GruntTypeAnalyser();
        var root = new RootTypeModelProvider(new TypeModel(analyser));
        older?.Invoke(root.Model);
        return new SerializationService(new DratanorTypeModelRegistrator(root, analyser, []));
    }

    [Fact]
    public void An_older_chapter_gets_its_texts_in_their_current_fields_and_the_top_level()
    {
        var older = new AgendaChapterDataV1
        {
            Title = new Dratanor.Data.Infrastructure.TextRun("Strategy", TextStyle.Empty),
            Responsible = Text.FromString("Ada"),
            Description = new Dratanor.Data.MigrationTypes.EmptyRun(),
        };
        var factory = new BinarySerializationIOFactory();
        using var stream = new MemoryStream();
        Serialization(model => model.Register<AgendaChapterDataV1.Serializer>()).Serialize(factory, stream, older);

        var read = Serialization().Deserialize<AgendaChapterData>(factory, new MemoryStream(stream.ToArray()));

        Assert.Equal("Strategy", read.Title.ToPlainText());
        Assert.Equal("Ada", read.Responsible.ToPlainText());
        Assert.True(read.Description.IsEmpty);
        Assert.Equal(ChapterLevel.MinLevel, read.ChapterLevel);
    }

    [Fact]
    public void A_current_chapter_is_read_back_with_its_level()
    {
        var chapter = new AgendaChapterData(new ChapterLevel(2), Text.FromString("Risks"), Text.Empty, Text.FromString("Open points"));
        var factory = new BinarySerializationIOFactory();
        using var stream = new MemoryStream();
        Serialization().Serialize(factory, stream, chapter);

        var read = Serialization().Deserialize<AgendaChapterData>(factory, new MemoryStream(stream.ToArray()));

        Assert.Equal(new ChapterLevel(2), read.ChapterLevel);
        Assert.Equal("Risks", read.Title.ToPlainText());
        Assert.Equal("Open points", read.Description.ToPlainText());
    }
}
