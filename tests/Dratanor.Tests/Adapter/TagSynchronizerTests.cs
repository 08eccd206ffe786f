/*
 * Checks the tag synchronizer that TagSynchronizerFactory builds over a shape's tags. Values go
 * through the binary TagSerializer and are split into tags of at most short.MaxValue characters. A
 * second synchronizer over the same tags reads them back whole. Create registers only Note's
 * serializer in a fresh TypeModel, so Note and arrays of it are the values these tests save.
 */
using System.Collections.Immutable;
using System.Reactive.Subjects;
using Dratanor.Data.Infrastructure;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The shape-tag store of page objects, as the binders build it: the factory's synchronizer over
/// chunked tags and the binary tag serializer.
/// </summary>
public sealed class TagSynchronizerTests
{
    /// <summary>
    /// Two Notes with the same Text count as equal, and a null other never does. The
    /// unchanged-write test relies on this because it saves a fresh instance each time.
    /// </summary>
    public sealed class Note : IDataEquatable<Note>
    {
        public string Text;

        public bool IsDataEqual(Note other) => other != null && other.Text == Text;

        public sealed class Serializer : CompositeSerializer<Note>
        {
            protected override void Configure() => RegisterMember<string>(0, nameof(Text));
        }
    }

    /// <summary>A shape's tags: a value per name; an outside edit is announced as PowerPoint's sync does.</summary>
    private sealed class Tags : ITags
    {
        /// <summary>
        /// Public so a test can read or clear the raw tag text without going through the
        /// synchronizer.
        /// </summary>
        public readonly Dictionary<string, string> Values = new();
        /// <summary>
        /// One subject per tag name, made on first use. A subscription from ObserveTag and a later
        /// edit or announcement therefore reach the same stream.
        /// </summary>
        private readonly Dictionary<string, Subject<string>> _observed = new();

        public int Count => Values.Count;

        public void Add(string name, string value) => Values[name] = value;

        public void DeleteByName(string name) => Values.Remove(name);

        public string GetNameByIndex(int zIndex) => Values.Keys.ElementAt(zIndex);

        public string GetValueByIndex(int zIndex) => Values.Values.ElementAt(zIndex);

        /// <summary>
        /// A missing name reads as string.Empty, never null.
        /// </summary>
        public string GetValueByName(string name) => Values.TryGetValue(name, out var value) ? value : string.Empty;

        public IObservable<string> ObserveTag(string name) => Subject(name);

        public void EditFromOutside(string name, string value)
        {
            // Stores the value before notifying, so a subscriber that reads the tag in its handler
            // sees the new text.
            Values[name] = value;
            Subject(name).OnNext(value);
        }

        /// <summary>
        /// Re-sends the current text unchanged, the way an echo of the synchronizer's own write
        /// would arrive.
        /// </summary>
        public void Announce(string name) => Subject(name).OnNext(GetValueByName(name));

        private Subject<string> Subject(string name) =>
            _observed.TryGetValue(name, out var subject) ? subject : _observed[name] = new Subject<string>();
    }

    private sealed class Provider(TypeModel model) : ITypeModelProvider
    {
        public TypeModel Model { get; } = model;
    }

    /// <summary>
    /// Each call builds a fresh model and synchronizer that share nothing but the Tags. Reading
    /// through a second Create therefore shows the data came from the tags, not from memory.
    /// </summary>
    private static ITagSynchronizer Create(Tags tags)
    {
        var model = new TypeModel();
        model.Register<Note.Serializer>();
        return new TagSynchronizerFactory(new TagSerializer(new SerializationService(new Provider(model)))).Create(tags);
    }

    [Fact]
    public void A_value_longer_than_one_tag_is_split_over_numbered_tags_and_read_back_whole()
    {
        var tags = new Tags();
        var synchronizer = Create(tags);
        var note = new Note { Text = new string('x', 40000) };

        // 40000 characters exceed short.MaxValue (32767), so the stored text needs at least one
        // more, numbered tag.
        synchronizer.Save("GRUNT-X-PAGEOBJECT", note);

        Assert.True(tags.Values.ContainsKey("GRUNT-X-PAGEOBJECT-1"));
        Assert.True(tags.Values.Values.All(x => x.Length <= short.MaxValue));
        Assert.Equal(note.Text, Create(tags).Load<Note>("GRUNT-X-PAGEOBJECT").Text);
    }

    [Fact]
    public void Only_changes_it_did_not_write_itself_are_reported_as_external()
    {
        var tags = new Tags();
        var synchronizer = Create(tags);
        var changes = new List<string>();
        synchronizer.ExternalChange.Subscribe(changes.Add);

        synchronizer.Save("GRUNT-X-PAGEOBJECT", new Note { Text = "mine" });
        // Its own write echoed back must not count as an outside change.
        tags.Announce("GRUNT-X-PAGEOBJECT");
        Assert.Empty(changes);

        var theirs = new Tags();
        // A separate synchronizer produces the stored text for "theirs". That value is short, so
        // its base tag holds all of it and copying that one tag is enough.
        Create(theirs).Save("GRUNT-X-PAGEOBJECT", new Note { Text = "theirs" });
        tags.EditFromOutside("GRUNT-X-PAGEOBJECT", theirs.Values["GRUNT-X-PAGEOBJECT"]);
        // The change is reported by tag name.
        Assert.Equal(new[] { "GRUNT-X-PAGEOBJECT" }, changes);
    }

    [Fact]
    public void An_unchanged_value_is_not_written_again()
    {
        var tags = new Tags();
        var synchronizer = Create(tags);
        synchronizer.Save("GRUNT-X-RESOURCES", ImmutableArray.Create(new Note { Text = "a" }));
        // After clearing the raw tags, any second write would show up as a tag reappearing.
        tags.Values.Clear();

        synchronizer.Save("GRUNT-X-RESOURCES", ImmutableArray.Create(new Note { Text = "a" }));
        Assert.Empty(tags.Values);

        // A different value is written, and a fresh synchronizer reads it back.
        synchronizer.Save("GRUNT-X-RESOURCES", ImmutableArray.Create(new Note { Text = "b" }));
        Assert.Equal("b", Create(tags).LoadArray<Note>("GRUNT-X-RESOURCES").Single().Text);
    }

    [Fact]
    public void The_stamped_version_is_read_back_and_absent_tags_read_as_nothing()
    {
        var tags = new Tags();
        var synchronizer = Create(tags);

        // With nothing stamped the version reads as null, and an absent array reads as empty.
        Assert.Null(synchronizer.GetSavedVersion());
        Assert.Empty(synchronizer.LoadArray<Note>("GRUNT-X-RESOURCES"));

        synchronizer.Stamp(new System.Version(20, 19, 35, 0));
        Assert.Equal(new System.Version(20, 19, 35, 0), Create(tags).GetSavedVersion());
    }

    [Fact]
    public void A_short_value_that_starts_like_a_chunk_header_is_read_back_as_written()
    {
        var tags = new Tags();
        var adapter = new ChunkedTagAdapter(new SimpleTagAdapter(tags), short.MaxValue);

        // The value looks like the numbering of chunk tags but fits in one tag. Reading must
        // return the text as stored rather than treat it as a header.
        adapter.SetValue("GRUNT-X-RANGE", "-1-2");

        Assert.Equal("-1-2", adapter.GetValue("GRUNT-X-RANGE"));
    }
}
