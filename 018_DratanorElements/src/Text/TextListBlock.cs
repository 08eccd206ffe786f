/*
 * Models a list as items, each an ordered sequence of text blocks, all sharing one bullet style
 * and an optional bullet color and size. GetText joins every block's text in item order, with no
 * separator between items or blocks.
 */
using Dratanor.Library.Extensions;
using Dratanor.Library.Primitives;
using Grunt.Chromatics;
using System.Collections.Immutable;
using System.Diagnostics.Contracts;
using System.Text;
using Dratanor.Elements.Primitives;

namespace Dratanor.Elements.Text;

public sealed record TextListBlock(
	ImmutableArray<TextListItem> Items,
	BulletStyle BulletStyle,
	Color? BulletColor = null,
	double? BulletSize = null) : ITextBlock
{
	public static TextListBlock Create(BulletStyle bulletStyle, params ImmutableArray<TextListItem> items)
		=> new(items, bulletStyle, null, null);

    public string GetText()
    {
        StringBuilder sb = new();
        foreach (var item in this.Items)
        {
            foreach (var block in item.Blocks)
            {
                sb.Append(block.GetText());
            }
        }
        
        return sb.ToString();
    }
}

public sealed record TextListItem(ImmutableArray<ITextBlock> Blocks)
{
	public static TextListItem Create(params ImmutableArray<ITextBlock> blocks) => new(blocks);
	/// <summary>
	/// Returns a new item with the block at the end and leaves this item unchanged.
	/// </summary>
	public TextListItem Append(ITextBlock block) => new(this.Blocks.Add(block));
}
