/*
 * Holds rich content as an immutable, ordered array of blocks, the top level above Paragraph and
 * its inlines. The static factories wrap single blocks or inlines into that structure, so
 * FromString("hi") yields one Paragraph holding one TextRun "hi" with TextStyle.Empty. Equality,
 * data equality, plain-text output, restyling and localization all walk the blocks in order and
 * delegate to each block, building new Text values instead of changing this one.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;

namespace Dratanor.Data.Infrastructure;

public sealed class Text : IDataEquatable<Text, ContentConfig>, Dratanor.Data.MigrationTypes.ITextContentV1, ITextContent
{
    public static readonly Text Empty;

    static Text()
    {
        Empty = new(ImmutableArray<IBlock>.Empty);
    }

    public static Text FromBlock(IBlock block) => new([block]);

    public static Text FromBlocks(IEnumerable<IBlock> blocks) => new(blocks.ToImmutableArray());

    public static Text FromBlocks(params ImmutableArray<IBlock> blocks) => new(blocks);

    /// <summary>
    /// Each inline-based factory wraps its argument in a single Paragraph, so the result always has
    /// exactly one block.
    /// </summary>
    public static Text FromInline(IInline inline) => FromBlock(Paragraph.FromInline(inline));

    public static Text FromInlines(IEnumerable<IInline> inlines) => FromBlock(
        Paragraph.FromInlines(inlines));

    public static Text FromInlines(params ImmutableArray<IInline> inlines) => FromBlock(
        Paragraph.FromInlines(inlines));

    public static Text FromString(string inputText) => FromInline(new TextRun(inputText,
        TextStyle.Empty));

    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<Text>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Blocks is the only stored member, under number 0.
            RegisterMember(
                0u,
                nameof(Blocks));
        }
    }

    private Text(ImmutableArray<IBlock> blocks) => Blocks = blocks;

    public ImmutableArray<IBlock> Blocks
    {
        get;
    }

    /// <summary>
    /// Only the block count is checked, so Text.FromBlock(Paragraph.Empty) is not empty.
    /// </summary>
    public bool IsEmpty => Blocks.Length == 0;

    public bool Equals(Text? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return Blocks.SequenceEqual(other.Blocks);
    }

    /// <summary>
    /// The as-cast turns any non-Text into null, which Equals(Text?) then rejects.
    /// </summary>
    public sealed override bool Equals(object? obj) => Equals(obj as Text);

    public sealed override int GetHashCode()
    {
        var hashCode = default(HashCode);
        hashCode.AddRange(Blocks);
        return hashCode.ToHashCode();
    }

    public bool IsDataEqual(Text? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // Null and reference shortcuts match Equals; comparing the blocks under config is left to
        // IsSequenceDataEqual.
        return Blocks.IsSequenceDataEqual(other.Blocks, config);
    }

    /// <summary>
    /// Blocks are separated by Environment.NewLine, so paragraphs "a" and "b" give "a", a newline,
    /// then "b"; the separator therefore follows the platform.
    /// </summary>
    public string ToPlainText() => string.Join(Environment.NewLine, Blocks.Select(x => x.ToPlainText()));

    /// <summary>
    /// Returns the concrete Text; the explicit ITextContent member below forwards to this method.
    /// </summary>
    public Text TransformStyle(Func<TextStyle, TextStyle> transformation) => Blocks
        .Select(
            x => x.TransformStyle(transformation))
        .Pipe(x => FromBlocks(x.ToImmutableArray()));

    /// <summary>
    /// A cell's content is Text, so the data grid's sources hand it on as their text content.
    /// </summary>
    ITextContent ITextContent.TransformStyle(Func<TextStyle, TextStyle> transformation) => TransformStyle(transformation);

    /// <summary>
    /// Every block receives the localization info, and Paragraph passes it on only to its NumberRun
    /// inlines.
    /// </summary>
    public Text WithLocalizationInfo(Dratanor.Data.Localization.LocalizationInfo localizationInfo) =>
        new(Blocks.Select(block => block.WithLocalizationInfo(localizationInfo)).ToImmutableArray());
}
