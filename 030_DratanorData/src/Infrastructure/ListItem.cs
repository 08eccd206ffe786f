/*
 * One immutable list entry made of blocks and an optional bullet style, created only through the
 * FromBlocks factories. Equality needs the same blocks in order and the same bullet style. Data
 * equality also demands an exact bullet match but compares the blocks under a ContentConfig. The
 * serializer moves a non-nullable bullet style from older data in member 1 into the nullable
 * member 2.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

public sealed class ListItem : IDataEquatable<ListItem, ContentConfig>
{
    /// <summary>
    /// Creates list item from a block
    /// </summary>
    public static ListItem FromBlocks(IBlock block)
    {
        return new ListItem(ImmutableArray.Create(block), null);
    }
    
    /// <summary>
    /// Creates list item with the specified bullet style from a block
    /// </summary>
    public static ListItem FromBlocks(IBlock block, BulletStyle? bulletStyle)
    {
        return new ListItem(ImmutableArray.Create(block), bulletStyle);
    }

    /// <summary>
    /// Creates list item from an immutable array of blocks
    /// </summary>
    public static ListItem FromBlocks(params ImmutableArray<IBlock> blocks)
    {
        // Takes the blocks as one array and leaves the bullet style null.
        return new ListItem(blocks, null);
    }

    private ListItem(ImmutableArray<IBlock> blocks, BulletStyle? bulletStyle)
    {
        Blocks = blocks;
        BulletStyle = bulletStyle;
    }

    /// <summary>
    /// Blocks of entities in the item
    /// </summary>
    public ImmutableArray<IBlock> Blocks { get; }

    /// <summary>
    /// The kind of bullet in this item. The lists defines the bullet kind for all items.
    /// </summary>
    public BulletStyle? BulletStyle { get; }
    
    public bool Equals(ListItem? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not null && Blocks.SequenceEqual(other.Blocks) && BulletStyle.Equals(other.BulletStyle))
        {
            return true;
        }
        
        return false;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as ListItem);
    }

    public override int GetHashCode()
    {
        var hash = new HashCode();

        hash.Add(Blocks.Length);

        // Hashing only the block count and the first block agrees with Equals, because equal items
        // share both.
        if (Blocks.Length > 0)
        {
            hash.Add(Blocks[0]);
        }

        return hash.ToHashCode();
    }

    public bool IsDataEqual(ListItem? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        
        if (other is not null)
        {
            // The bullet style is compared exactly before any block is checked, whatever the
            // config flags say, and a mismatch returns false.
            if (BulletStyle.Equals(other.BulletStyle))
            {
                return Blocks.IsSequenceDataEqual(other.Blocks, config);
            }
        }
        
        return false;
    }

    public string ToPlainText()
    {
        // Blocks are joined with Environment.NewLine, so an item with one block returns that
        // block's text unchanged and an empty item returns an empty string.
        return string.Join(Environment.NewLine, Blocks.Select(r => r.ToPlainText()));
    }

    /// <summary>
    /// The bulletStyle argument replaces the item's own; pass BulletStyle to keep it, as ListBlock
    /// does.
    /// </summary>
    public ListItem TransformStyle(Func<TextStyle, TextStyle> transformation, BulletStyle? bulletStyle)
    {
        return Blocks.Select(x => x.TransformStyle(transformation)).Pipe(x => new ListItem(x.ToImmutableArray(), bulletStyle));
    }

    public ListItem WithBlocks(ImmutableArray<IBlock> blocks)
    {
        return new ListItem(blocks, BulletStyle);
    }

    public sealed class Serializer : CompositeSerializer<ListItem>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<ImmutableArray<IBlock>>(0, nameof(Blocks));
            RegisterMigration<BulletStyle>(1);
            RegisterMember<BulletStyle?>(2, nameof(BulletStyle));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // The older bullet style is copied unchanged into member 2, with null as the fallback.
            message.MigrateWithFallback<BulletStyle, BulletStyle?>(1, 2, x => x, null);
        }
    }
}
