/*
 * Turns a node's resolved text data into a tree of syntax nodes: paragraphs, runs and one node per
 * rendered character. Render resolves the data property, clears cell error markers, substitutes
 * "No value" for null, then walks the blocks recursively. List items expand into their blocks and
 * paragraphs into inline runs, and the result becomes the children of the path's current node. A
 * property resolver is threaded through the block builders, each block receiving the one returned
 * for the previous block. Number and date runs are formatted with the culture and formats resolved
 * at the run's own path before being split into characters.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Data.TextRendering;
using Dratanor.Foundation;
using Dratanor.Oak.Core.NumberFormatting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using System.Collections.Immutable;
using System.Globalization;
using Text = Dratanor.Data.Infrastructure.Text;

namespace Dratanor.Oak.Core.Modification.Renderers;

public static class TextSyntaxRenderer
{
    private static Container BuildBlockNode(IBlock block,
        ISyntaxNodeProducer owner,
        ISyntaxNodePath rootPath,
        ISyntaxPropertyResolver properties)
    {
        // A null block also lands in the throwing arm, and its message shows "<null>" as the type.
        return block switch
        {
            Paragraph paragraph => BuildParagraphNode(paragraph, owner, rootPath, properties),
            ListBlock list => BuildListBlockNode(list, owner, rootPath, properties),
            _ => throw new NotSupportedException($"Unsupported block type: [{block?.GetType().ToString() ?? "<null>"}]")
        };
    }

    private static Container BuildBlockNodes(
        ImmutableArray<IBlock> blocks,
        ISyntaxNodeProducer owner,
        ISyntaxNodePath rootPath,
        ISyntaxPropertyResolver properties)
    {
        // Twice the block count is only the starting capacity; the builder grows if blocks yield
        // more nodes.
        var result = ImmutableArray.CreateBuilder<SyntaxNode>(blocks.Length * 2);

        foreach (var block in blocks)
        {
            var node = BuildBlockNode(block, owner, rootPath, properties);

            // Remember the last node's properties as the overall set of properties since Properties appear sequentially within a block
            properties = node.Properties;

            result.AddRange(node.Nodes);
        }

        // Return the last node's properties as the set of properties
        return new(result.ToImmutable(), properties);
    }

    private static SyntaxNode BuildInlineNode(IInline run,
        ISyntaxNodeProducer owner,
        ISyntaxNodePath path,
        ISyntaxPropertyResolver properties)
    {
        // A line break becomes a leaf node with no character children and no resolved properties.
        if (run is LineBreak)
        {
            return new
            (
                new LineBreakAnnotation(owner)
            );
        }

        var node = new SyntaxNode
        (
            CreateInlineAnnotation(run, owner)
        );

        // Resolving properties for the characters needs a path that ends at the run node, which is
        // not yet part of the tree.
        var nextPath = path.TraverseFakeChild(node);

        // Each character of the rendered string becomes one child; a run rendered as "12.5" gets
        // four children.
        var children = RenderInlineCharacters(run, properties, nextPath)
            .Select
            (
                c => new SyntaxNode
                (
                    new TextCharacterAnnotation(owner, c)
                )
            );

        return node.WithChildren(children);
    }

    private static Container BuildInlineNodes(
        ImmutableArray<IInline> input,
        ISyntaxNodeProducer owner,
        ISyntaxNodePath path,
        ISyntaxPropertyResolver properties)
    {
        // Each inline produces 1 node
        var columnInfos = input
            .Select
            (
                inline => BuildInlineNode(inline, owner, path, properties)
            );

        // Nodes is a deferred Select, so the inline nodes are built when it is enumerated; the
        // properties pass through unchanged.
        return new Container(columnInfos, properties);
    }

    private static Container BuildListBlockNode(ListBlock block,
        ISyntaxNodeProducer owner,
        ISyntaxNodePath rootPath,
        ISyntaxPropertyResolver properties)
    {
        // The capacity of four per item is only an initial size. Each item's blocks are flattened
        // into this one list with no node of their own.
        var result = ImmutableArray.CreateBuilder<SyntaxNode>(block.Items.Length * 4);

        foreach (var listItem in block.Items)
        {
            var node = BuildBlockNodes(listItem.Blocks, owner, rootPath, properties);

            // Remember the last node's properties as the overall set of properties since Properties appear sequentially within a block
            properties = node.Properties;

            result.AddRange(node.Nodes);
        }

        // Return the last node's properties as the set of properties
        return new Container(result.ToImmutable(), properties);
    }

    private static Container BuildParagraphNode(Paragraph paragraph,
        ISyntaxNodeProducer owner,
        ISyntaxNodePath rootPath,
        ISyntaxPropertyResolver properties)
    {
        var node = new SyntaxNode
        (
            new TextParagraphAnnotation(owner)
        );

        // The inlines resolve against a path ending at the new paragraph node, so paragraph-level
        // properties apply to them.
        var result = BuildInlineNodes(paragraph.Inlines, owner, rootPath.TraverseFakeChild(node), properties);

        return new Container(node.WithChildren(result.Nodes), result.Properties);
    }

    private static ISyntaxNodeAnnotation CreateInlineAnnotation(IInline inline, ISyntaxNodeProducer owner)
    {
        // The specific run types must come before the catch-all arm, since every inline would
        // match it.
        return inline switch
        {
            NumberRun n => new NumberRunAnnotation(owner, new ConcreteDataPointer(Text.FromInline(n))),
            DateTimeRun dt => new DateTimeRunAnnotation(owner, new ConcreteDataPointer(Text.FromInline(dt))),
            _ => new TextRunAnnotation(owner, new ConcreteDataPointer(Text.FromInline(inline))),
        };
    }

    private static Text FilterExcelErrors(Text text)
    {
        // Only text that is exactly one text run is checked. Null and richer text are returned as
        // they are.
        if (text is null || !text.IsSingleInline<TextRun>(out var textRun))
            return text;

        // These markers become empty text rather than null, so Render does not replace them with
        // "No value".
        return textRun.Text switch
        {
            "#DIV/0!" or "#VALUE!" or "#SPILL!" or "#FIELD!"
                or "#CYCLE!" or "#N/A" or "#REF!" or "#NUM!"
                or "#NAME?" or "#CALC!" or "#NULL!" or "#GETTING_DATA" => Text.Empty,
            _ => text
        };
    }

    private static string RenderInlineCharacters(IInline inline, ISyntaxPropertyResolver properties, ISyntaxNodePath path)
    {
        // The culture is resolved at the run's path, so it can differ per run.
        var culture = ResolveCulture(properties, path);

        switch (inline)
        {
            case NumberRun a:
                var format = properties.ResolveValue<INumberFormat, NumberFormatProperty>(path);

                // Numbers return here, formatted by the resolved number format, and never reach
                // the source text renderer.
                return FormattedNumberRenderer.Render(a.Number.Value, format, culture);
            case DateTimeRun a:
                var dateFormat = properties.ResolveValue<DateTimeInvariantFormat, DateFormatProperty>(path);

                // The date run is rebuilt with the resolved date format and its original text
                // style, then rendered below like any other run.
                inline = new DateTimeRun(new DateTimeInvariant(a.DateTime.Value, dateFormat), a.TextStyle);

                break;
        }

        return SourceTextRenderer.Default.Render(inline, culture);
    }

    private static CultureInfo ResolveCulture(ISyntaxPropertyResolver properties, ISyntaxNodePath nodePath)
    {
        var localizationInfo = properties.ResolveValue<LocalizationInfo?, LocalizationInfoProperty>(nodePath);

        // With no localization info the invariant culture is used; otherwise the locale is looked
        // up, with the invariant culture passed as the second argument.
        return localizationInfo is null
            ? CultureInfo.InvariantCulture
            : CultureInfoProvider.Get(localizationInfo.Locale, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Set the child to the tail of the path
    /// </summary>
    private static SyntaxNodePath SetTailChildren(ISyntaxNodePath path, IEnumerable<SyntaxNode> children)
    {
        var current = path.Current;
        var parent = path.Parent;

        // Only the current node is replaced; the parent and index stay the same, so the new path
        // points at the same position.
        return new(current.WithChildren(children), parent, path.Index);
    }

    public static (SyntaxNodePath Path, ISyntaxPropertyResolver Properties) Render(ISyntaxNodePath path, ISyntaxPropertyResolver properties)
    {
        var data = properties.ResolveValue<Text, DataProperty>(path)
            .Pipe(FilterExcelErrors);

        // Null can come either from the resolver or through the filter, which passes null on
        // unchanged.
        data ??= Text.FromString("No value");

        // Every node created here takes the producer of the path's current node as its owner.
        var result = BuildBlockNodes(data.Blocks, path.Current.Annotation.Producer, path, properties);

        // The returned resolver is the one from the last block, for callers that continue
        // resolving after this node.
        return (SetTailChildren(path, result.Nodes), result.Properties);
    }

    private sealed record Container(IEnumerable<SyntaxNode> Nodes, ISyntaxPropertyResolver Properties)
    {
        /// <summary>
        /// Wraps a single node in a one-element collection, as paragraphs produce exactly one node.
        /// </summary>
        public Container(SyntaxNode node, ISyntaxPropertyResolver properties)
            : this([node], properties) { }
    }
}
