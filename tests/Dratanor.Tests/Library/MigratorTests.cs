/*
 * Writes objects laid out as older versions of a list item, then reads the bytes back as the
 * current ListItem. The write uses a type model that knows only the old serializer, and the read
 * uses one that knows only the current serializer, so any change between versions can happen only
 * in the reader's version step.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Xunit;

namespace Dratanor.Tests.Library;

/// <summary>
/// A list item stored by an older version (a plain bullet style at field 1) read by the current
/// serializer, whose version step moves it to the nullable field 2.
/// </summary>
public sealed class MigratorTests
{
    /// <summary>
    /// Field 0 holds the blocks and field 1 holds a non-nullable bullet style. These field numbers,
    /// not the member names, are what the current reader has to match.
    /// </summary>
    public sealed class ListItemV1
    {
        public ImmutableArray<IBlock> Blocks = [];
        public BulletStyle Bullet;

        public sealed class Serializer : CompositeSerializer<ListItemV1>
        {
            protected override void Configure()
            {
                RegisterMember<ImmutableArray<IBlock>>(0, nameof(Blocks));
                RegisterMember<BulletStyle>(1, nameof(Bullet));
            }
        }
    }

    /// <summary>
    /// This layout has no bullet field at all, so the reader has no value to carry into field 2.
    /// </summary>
    public sealed class ListItemV0
    {
        public ImmutableArray<IBlock> Blocks = [];

        public sealed class Serializer : CompositeSerializer<ListItemV0>
        {
            protected override void Configure() => RegisterMember<ImmutableArray<IBlock>>(0, nameof(Blocks));
        }
    }

    /// <summary>
    /// The provider hands a fixed type model to SerializationService, so each side of the test sees
    /// only the serializers registered in its own model.
    /// </summary>
    private sealed class Provider(TypeModel model) : ITypeModelProvider
    {
        public TypeModel Model { get; } = model;
    }

    /// <summary>
    /// Both models register the same dynamic binding for IBlock, because Blocks is an array typed
    /// by that interface.
    /// </summary>
    private static ListItem ReadAsCurrent<TOld, TSerializer>(TOld old) where TSerializer : CompositeSerializer<TOld>, new()
    {
        var oldModel = new TypeModel();
        oldModel.Register<TSerializer>();
        oldModel.RegisterDynamicBinding<IBlock>();
        var newModel = new TypeModel();
        newModel.Register<ListItem.Serializer>();
        newModel.RegisterDynamicBinding<IBlock>();
        var factory = new BinarySerializationIOFactory();

        using var stream = new MemoryStream();
        new SerializationService(new Provider(oldModel)).Serialize(factory, stream, old);
        // After writing, the first stream sits at its end. The reader gets a new stream over a
        // copy of the bytes, which starts at position 0.
        return new SerializationService(new Provider(newModel)).Deserialize<ListItem>(factory, new MemoryStream(stream.ToArray()));
    }

    [Fact]
    public void An_older_bullet_style_is_carried_to_its_new_field_and_a_missing_one_falls_back_to_none_set()
    {
        // Dash, written at field 1, reaches the current BulletStyle.
        Assert.Equal(BulletStyle.Dash, ReadAsCurrent<ListItemV1, ListItemV1.Serializer>(new ListItemV1 { Bullet = BulletStyle.Dash }).BulletStyle);
        // With no bullet written, BulletStyle is null rather than a default style.
        Assert.Null(ReadAsCurrent<ListItemV0, ListItemV0.Serializer>(new ListItemV0()).BulletStyle);
    }
}
