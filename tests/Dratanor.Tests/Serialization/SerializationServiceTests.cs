/*
 * Checks SerializationService round trips through the binary and the XML IO factories, using small
 * nested types whose CompositeSerializer subclasses register each field under a numeric index.
 * CreateService builds a TypeModel holding the Sheet, Circle and Square serializers plus a dynamic
 * binding for IShape and hands it to the service through Provider. Further tests cover shared and
 * self references, reading data written under an older registration, truncated input, a fixed
 * eight-byte ulong form, and a model refusing registrations once a service holds it. The last two
 * tests use the model composed through the Oak registrator to round-trip a category axis level and
 * a data-driven font colour.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.Serializers;
using Grunt.Chromatics;
using Xunit;

namespace Dratanor.Tests.Serialization;

public sealed class SerializationServiceTests
{
    public enum Shade { Light, Dark }

    /// <summary>
    /// Bound dynamically in CreateService, so Sheet.Shape can hold a Circle or a Square and read
    /// back as that concrete type.
    /// </summary>
    public interface IShape { }

    public sealed class Circle : IShape
    {
        public double Radius;

        public sealed class Serializer : CompositeSerializer<Circle>
        {
            protected override void Configure() => RegisterMember<double>(0, nameof(Radius));
        }
    }

    public sealed class Square : IShape
    {
        public int Side;

        public sealed class Serializer : CompositeSerializer<Square>
        {
            protected override void Configure() => RegisterMember<int>(0, nameof(Side));
        }
    }

    /// <summary>
    /// Covers in one type a signed int, string, enum, Guid, DateTime, nullable, list, dictionary, a
    /// reference to its own type and an interface.
    /// </summary>
    public sealed class Sheet
    {
        public int Number;
        public string Name;
        public Shade Shade;
        public Guid Id;
        public DateTime Created;
        public int? Count;
        public List<double> Values;
        public Dictionary<string, int> Totals;
        public Sheet Next;
        public IShape Shape;

        public sealed class Serializer : CompositeSerializer<Sheet>
        {
            protected override void Configure()
            {
                // Each member gets its own index; the Note test depends on indexes lining up
                // between old and new registrations.
                RegisterMember<int>(0, nameof(Number));
                RegisterMember<string>(1, nameof(Name));
                RegisterMember<Shade>(2, nameof(Shade));
                RegisterMember<Guid>(3, nameof(Id));
                RegisterMember<DateTime>(4, nameof(Created));
                RegisterMember<int?>(5, nameof(Count));
                RegisterMember<List<double>>(6, nameof(Values));
                RegisterMember<Dictionary<string, int>>(7, nameof(Totals));
                RegisterMember<Sheet>(8, nameof(Next));
                RegisterMember<IShape>(9, nameof(Shape));
            }
        }
    }

    /// <summary>An older form of <see cref="Note"/>: one int at field 0.</summary>
    public sealed class NoteV1
    {
        public int Pages;

        public sealed class Serializer : CompositeSerializer<NoteV1>
        {
            protected override void Configure() => RegisterMember<int>(0, nameof(Pages));
        }
    }

    /// <summary>Field 0 became obsolete; field 1 is new and migrated to a default.</summary>
    public sealed class Note
    {
        public string Title;

        public sealed class Serializer : CompositeSerializer<Note>
        {
            protected override void Configure()
            {
                // Marks index 0 obsolete, so the int NoteV1 wrote there is skipped on reading.
                RegisterObsolete(0);
                RegisterMember<string>(1, nameof(Title));
            }

            /// <summary>
            /// Field 1 is missing from NoteV1 data, so this default becomes Title.
            /// </summary>
            protected override void Migrate(IMigrationMessage message) => message.SetMigrationDefaultValue(1, "untitled");
        }
    }

    private sealed class Provider(TypeModel model) : ITypeModelProvider
    {
        public TypeModel Model { get; } = model;
    }

    private static SerializationService CreateService()
    {
        // A fresh model for each service, since a model refuses registrations once a service has
        // taken it.
        var model = new TypeModel();
        model.Register<Sheet.Serializer>();
        model.Register<Circle.Serializer>();
        model.Register<Square.Serializer>();
        model.RegisterDynamicBinding<IShape>();
        return new SerializationService(new Provider(model));
    }

    private static T RoundTrip<T>(SerializationService service, IIOFactory factory, T value)
    {
        using var stream = new MemoryStream();
        service.Serialize(factory, stream, value);
        // Rewinding is needed because writing leaves the position at the end, where reading would
        // find nothing.
        stream.Position = 0;
        return service.Deserialize<T>(factory, stream);
    }

    /// <summary>
    /// Next is given empty collections and leaves its own Next and Count unset, so nulls travel
    /// inside a nested object too.
    /// </summary>
    private static Sheet CreateSheet() => new()
    {
        Number = -42,
        Name = "Sales",
        Shade = Shade.Dark,
        Id = Guid.NewGuid(),
        Created = new DateTime(2024, 5, 17, 8, 30, 0, DateTimeKind.Utc),
        Count = 7,
        Values = [1.5, -2.25, double.MaxValue],
        Totals = new() { ["north"] = 3, ["south"] = 9 },
        Next = new Sheet { Number = 2, Name = "Costs", Values = [], Totals = new() },
        Shape = new Square { Side = 4 },
    };

    /// <summary>
    /// Each theory case runs once with the binary factory and once with the XML factory.
    /// </summary>
    public static TheoryData<IIOFactory> Factories => new() { new BinarySerializationIOFactory(), new XmlSerializationIOFactory() };

    [Theory]
    [MemberData(nameof(Factories))]
    public void A_value_written_is_read_back_with_all_its_members(IIOFactory factory)
    {
        var sheet = CreateSheet();

        var read = RoundTrip(CreateService(), factory, sheet);

        Assert.Equal(sheet.Number, read.Number);
        Assert.Equal(sheet.Name, read.Name);
        Assert.Equal(sheet.Shade, read.Shade);
        Assert.Equal(sheet.Id, read.Id);
        Assert.Equal(sheet.Created, read.Created);
        Assert.Equal(7, read.Count);
        Assert.Equal(sheet.Values, read.Values);
        Assert.Equal(sheet.Totals, read.Totals);
        Assert.Equal("Costs", read.Next.Name);
        // These were never set on the nested sheet, so they must still read back as null.
        Assert.Null(read.Next.Next);
        Assert.Null(read.Next.Count);
        Assert.Equal(4, Assert.IsType<Square>(read.Shape).Side);
    }

    [Fact]
    public void Text_with_an_emoji_is_kept_whole_in_the_xml_form()
    {
        var sheet = CreateSheet();
        // The emoji lies outside the Basic Multilingual Plane and is held as two UTF-16 chars,
        // both of which must survive.
        sheet.Name = "Sales \U0001F4C8 up";

        var read = RoundTrip(CreateService(), new XmlSerializationIOFactory(), sheet);

        Assert.Equal("Sales \U0001F4C8 up", read.Name);
    }

    [Fact]
    public void An_object_referenced_twice_or_by_itself_reads_back_as_one_instance()
    {
        var sheet = CreateSheet();
        // The sheet now refers to itself, so the writer has to recognise an object it is already
        // writing.
        sheet.Next = sheet;
        var circle = new Circle { Radius = 2 };
        sheet.Shape = circle;
        // Since Next is the sheet itself, this assigns the same field again with the same circle.
        sheet.Next.Shape = circle;

        var read = RoundTrip(CreateService(), new BinarySerializationIOFactory(), sheet);

        Assert.Same(read, read.Next);
        Assert.Equal(2, Assert.IsType<Circle>(read.Shape).Radius);
    }

    [Fact]
    public void Data_of_an_older_form_skips_obsolete_fields_and_migrates_new_ones()
    {
        var oldModel = new TypeModel();
        oldModel.Register<NoteV1.Serializer>();
        var newModel = new TypeModel();
        newModel.Register<Note.Serializer>();
        var factory = new BinarySerializationIOFactory();

        using var stream = new MemoryStream();
        new SerializationService(new Provider(oldModel)).Serialize(factory, stream, new NoteV1 { Pages = 12 });
        // The stored form names no type, so the newer serializer reads the same bytes.
        var bytes = stream.ToArray();
        var read = new SerializationService(new Provider(newModel)).Deserialize<Note>(factory, new MemoryStream(bytes));

        Assert.Equal("untitled", read.Title);
    }

    [Fact]
    public void A_cut_stream_is_refused()
    {
        var service = CreateService();
        var factory = new BinarySerializationIOFactory();
        using var stream = new MemoryStream();
        service.Serialize(factory, stream, CreateSheet());
        // Keeps the first half of the bytes: for a 200-byte stream, the first 100.
        var cut = stream.ToArray()[..(int)(stream.Length / 2)];

        Assert.ThrowsAny<Exception>(() => service.Deserialize<Sheet>(factory, new MemoryStream(cut)));
    }

    [Fact]
    public void A_ulong_written_by_the_fixed_64_bit_serializer_takes_eight_bytes_and_reads_back()
    {
        var factory = new BinarySerializationIOFactory();
        var serializer = new UInt64AsFixed64Serializer();
        using var stream = new MemoryStream();
        using (var writer = factory.CreateWriter(stream))
            serializer.Write(5ul, writer, null!);
        stream.Position = 0;

        // The fixed form takes all eight bytes even for a value as small as 5.
        Assert.Equal(8, stream.Length);
        Assert.Equal(5ul, serializer.Read(factory.CreateReader(stream), null!).GetValue());
    }

    [Fact]
    public void A_registration_after_the_service_froze_the_model_is_refused()
    {
        var model = new TypeModel();
        // Creating the service is enough to freeze the model; the instance itself is discarded.
        _ = new SerializationService(new Provider(model));

        Assert.ThrowsAny<Exception>(() => model.Register<Circle.Serializer>());
    }

    // Composed as the add-in's composition registrator does it.
    private static SerializationService ComposedService()
    {
        // The same analyser instance is given to the TypeModel and to the registrator.
        var analyser = new Dratanor.Oak.Core.Serialization.GruntTypeAnalyser();
        return new SerializationService(new Dratanor.Oak.Core.Serialization.DratanorTypeModelRegistrator(
            new Dratanor.Oak.Core.Serialization.RootTypeModelProvider(new TypeModel(analyser)), analyser, []));
    }

    [Fact]
    public void A_category_axis_level_below_the_top_is_read_back_at_its_level()
    {
        var service = ComposedService();

        var read = RoundTrip(service, new BinarySerializationIOFactory(), CategoryAxisLevel.Create(2));

        // Equality is by value, so the level read back must compare equal to a newly created level
        // 2.
        Assert.Equal(CategoryAxisLevel.Create(2), read);
    }

    private sealed class BlackPage : IThemeColorCollection
    {
        public Color BackgroundColor => Colors.Black;
        /// <summary>
        /// The indexer throws, so the test passes only if colour resolution reads nothing but the
        /// background.
        /// </summary>
        public ThemeColor this[ThemeBaseIndex baseIndex, ThemeVariationIndex variationIndex] => throw new NotSupportedException();
    }

    [Fact]
    public void Black_cell_text_coloured_from_the_data_still_turns_light_on_a_dark_page_after_saving_and_reading()
    {
        var service = ComposedService();
        // The modifier value is read back before use, so the colour rule tested below is the
        // deserialized one.
        var read = RoundTrip(service, new BinarySerializationIOFactory(), new FontColorFromDataValue(true));

        // One node whose data is black text, on a black page, its font colour taken from the data.
        var blackText = Text.FromInline(new TextRun("Sales", TextStyle.Empty.WithForegroundColor(FontColor.FromColor(Colors.Black))));
        var builder = new SyntaxPackageBuilder();
        builder.PushRootNode(new SyntaxNode(new PlotSeriesAnnotation(SeriesKey.CreateUnique(), new PlotDefinitionProducer(PlotDefinitionKey.CreateUnique(), null!), new ConcreteDataPointer(blackText))));
        // Colours resolved from data are checked against the black page given here.
        builder.AddToAmbientContext<IExternalColorPointer, Color>(new ExternalColorResolver(new BlackPage()));
        // Sets the foreground from the read-back value on every node, as AllSelector picks them
        // all.
        builder.SetProperty<ForegroundProperty, Color>(new FontColorPropertyValue(read), new AllSelector());
        var result = builder.ToPackage().ToResult();

        // Black text from the data on a black page resolves to white.
        Assert.Equal(Colors.White, SyntaxPropertyResolver.From(result).ResolveValue<Color, ForegroundProperty>(new SyntaxNodePath(result.SyntaxTree.RootNode)));
    }
}
