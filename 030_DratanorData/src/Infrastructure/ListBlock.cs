/*
 * An immutable list block, built only through its factories, that holds list items in a
 * FunctionalList. Equality compares the item sequences, and data equality compares them item by
 * item under a ContentConfig. Style and localization changes rebuild every item into a new list.
 * The serializer upgrades older data that stored an ImmutableArray in member 0 into the
 * FunctionalList in member 1.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Data.Localization;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// A list of text entities
/// </summary>
public sealed class ListBlock : IBlock
{
    public static readonly ListBlock Empty;

    /// <summary>
    /// Empty is assigned in the static constructor, before any factory or other static member of
    /// the type is used.
    /// </summary>
    static ListBlock()
    {
        Empty = new ListBlock(FunctionalList<ListItem>.Empty);
    }

    /// <summary>
    /// Creates list from a single item
    /// </summary>
    public static ListBlock FromItem(ListItem item)
    {
        return new ListBlock(FunctionalList.Create(ImmutableArray.Create(item)));
    }

    /// <summary>
    /// Creates list from immutable array of list items
    /// </summary>
    public static ListBlock FromItems(ImmutableArray<ListItem> items)
    {
        return new ListBlock(items.ToFunctionalList());
    }

    /// <summary>
    /// Creates list from an array of list items
    /// </summary>
    public static ListBlock FromItems(params ListItem[] items)
    {
        return new ListBlock(items.ToFunctionalList());
    }

    private ListBlock(FunctionalList<ListItem> items)
    {
        Items = items;
    }

    public bool IsEmpty => Items.Length == 0;
    
    /// <summary>
    /// The items in this list.
    /// </summary>
    public FunctionalList<ListItem> Items { get; }
    
    public bool Equals(ListBlock? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not null && Items.Equals(other.Items))
        {
            return true;
        }
        
        return false;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as ListBlock);
    }

    public override int GetHashCode()
    {
        var hash = new HashCode();

        // Only the count and the first item are hashed, which agrees with Equals since equal lists
        // share both; lists that differ only after the first item collide.
        hash.Add(Items.Length);

        if (Items.Length > 0)
        {
            hash.Add(Items[0]);
        }

        return hash.ToHashCode();
    }

    public bool IsDataEqual(IBlock? other, ContentConfig config)
    {
        return other is ListBlock list && IsDataEqual(list, config);
    }

    public bool IsDataEqual(ListBlock? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return Items.IsSequenceDataEqual(other.Items, config);
    }

    public string ToPlainText()
    {
        // Items are joined with Environment.NewLine. An empty list yields an empty string, and
        // items rendering "a" and "b" yield "a", a newline, then "b".
        return string.Join(Environment.NewLine, Items.Select(r => r.ToPlainText()));
    }

    public IBlock TransformStyle(Func<TextStyle, TextStyle> transformation)
    {
        // Each item passes its own bullet style back in, so only the text styles change.
        return Items.Map(x => x.TransformStyle(transformation, x.BulletStyle)).Pipe(x => new ListBlock(x));
    }

    public IBlock WithLocalizationInfo(LocalizationInfo localizationInfo)
    {
        // Localization reaches each block inside each item, while WithBlocks keeps the item's
        // bullet style.
        return new ListBlock(Items.Select(item => item.WithBlocks(item.Blocks.Select(block => block.WithLocalizationInfo(localizationInfo)).ToImmutableArray())).ToFunctionalList());
    }

    public sealed class Serializer : CompositeSerializer<ListBlock>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMigration<ImmutableArray<ListItem>>(0);
            RegisterMember<FunctionalList<ListItem>>(1, nameof(Items));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // The old item array is converted into a FunctionalList and stored as member 1.
            message.Migrate<ImmutableArray<ListItem>, FunctionalList<ListItem>>(0, 1, x => x.ToFunctionalList());
        }
    }
}
