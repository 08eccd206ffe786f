/*
 * Works out the list formatting (level and bullet style) of one paragraph inside a text flow's
 * data. ResolveValue first checks that the path points at a paragraph. It then resolves the Text
 * of the nearest text-flow node through DataProperty and walks its blocks depth-first, counting
 * paragraphs until the count reaches the path's index. List blocks raise the level, list items
 * pick the bullet style, and the paragraph's position within its item decides between a fresh
 * definition and a continuation. Each failed step falls back to ListDefinition.None.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ListDefinitionFromData : ISyntaxPropertyValue<IListDefinition>
{
    private readonly PropertyOrigin _origin;

    public ListDefinitionFromData(PropertyOrigin origin)
    {
        _origin = origin;
    }

    public ITraceableValue<IListDefinition> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<IListDefinition> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // Only paragraph nodes can carry a list definition; any other node gets None.
        if (chainedProperty.Path.Current.Annotation is not TextParagraphAnnotation)
        {
            return TraceableValue.Create<IListDefinition>(ListDefinition.None, _origin);
        }

        var flowPath = chainedProperty.Path.GetClosest<TextFlowSyntaxAnnotation>();
        if (flowPath is null)
        {
            return TraceableValue.Create<IListDefinition>(ListDefinition.None, _origin);
        }

        // The whole flow's Text is resolved because the list nesting is read from its block tree;
        // the paragraph is then located in it by Path.Index.
        var data = properties.ResolveValue<Text, DataProperty>(flowPath, ambientContext, calculations);
        if (data is null)
        {
            return TraceableValue.Create<IListDefinition>(ListDefinition.None, _origin);
        }

        // Path.Index is used as the paragraph's position counted over all paragraphs of the flow
        // in document order, nested ones included, which is the order the walk below visits them.
        var evaluation = ResolveListDefinition(data, chainedProperty.Path.Index);

        return evaluation switch
        {
            Definition { Source: var source } =>
                TraceableValue.Create<IListDefinition>(source, _origin),
            Continuation =>
                ContinuationListDefinitionValue.From(_origin).ResolveValue(ambientContext, chainedProperty, properties, calculations),
            _ =>
                TraceableValue.Create<IListDefinition>(ListDefinition.None, _origin)
        };
    }

    private static IEvaluationData ResolveListDefinition(Text source, int targetIndex)
    {
        // runningIndex is passed by ref through the whole recursion, so paragraphs in nested items
        // and in later siblings share one count; depth 0 marks the top-level blocks.
        var runningIndex = 0;
        var depth = 0;

        return EvaluateBlockNodes(
            source.Blocks,
            ref runningIndex,
            targetIndex,
            ListDefinition.None,
            depth);
    }

    private static IEvaluationData EvaluateBlockNodes(
        ImmutableArray<IBlock> blocks,
        ref int runningIndex,
        int targetIndex,
        ListDefinition definition,
        int depth)
    {
        for (var blockIndex = 0; blockIndex < blocks.Length; blockIndex++)
        {
            var evaluation = EvaluateBlockNode(
                blocks[blockIndex],
                ref runningIndex,
                targetIndex,
                blockIndex,
                definition,
                depth);

            if (evaluation is not NotFound)
                return evaluation;
        }

        return NotFound.Instance;
    }

    private static IEvaluationData EvaluateBlockNode(
        IBlock block,
        ref int runningIndex,
        int targetIndex,
        int blockIndex,
        ListDefinition definition,
        int depth)
    {
        // Entering a ListBlock raises the level once for the whole list; a null block or any other
        // block type throws NotSupportedException.
        return block switch
        {
            ListBlock listBlock => EvaluateListBlockNode(
                listBlock,
                ref runningIndex,
                targetIndex,
                IncrementListDefinition(definition),
                depth),
            Paragraph =>
                EvaluateParagraphNode(
                    ref runningIndex,
                    targetIndex,
                    blockIndex,
                    definition),
            _ => throw new NotSupportedException(
                $"Unsupported block type: [{block?.GetType().ToString() ?? "<null>"}]")
        };
    }

    private static IEvaluationData EvaluateListBlockNode(
        ListBlock listBlock,
        ref int runningIndex,
        int targetIndex,
        ListDefinition definition,
        int depth)
    {
        foreach (var listItem in listBlock.Items)
        {
            var evaluation = EvaluateListItemNode(
                listItem,
                ref runningIndex,
                targetIndex,
                definition,
                depth);

            if (evaluation is not NotFound)
                return evaluation;
        }

        return NotFound.Instance;
    }

    private static IEvaluationData EvaluateListItemNode(
        ListItem listItem,
        ref int runningIndex,
        int targetIndex,
        ListDefinition definition,
        int depth)
    {
        // The definition is copied per item with only Style replaced, so sibling items share the
        // level but may differ in bullet style; the item's blocks are evaluated one depth deeper.
        var resolvedDefinition = definition with
        {
            Style = GetBulletStyle(listItem.BulletStyle, depth)
        };

        return EvaluateBlockNodes(
            listItem.Blocks,
            ref runningIndex,
            targetIndex,
            resolvedDefinition,
            depth + 1);
    }

    private static IEvaluationData EvaluateParagraphNode(
        ref int runningIndex,
        int targetIndex,
        int blockIndex,
        ListDefinition definition)
    {
        // Post-increment compares the old count and then advances it, so every visited paragraph
        // consumes one index whether or not it matches. Example: blocks [Paragraph A,
        // List{Item[Paragraph B, Paragraph C], Item[Paragraph D]}] give A=0, B=1, C=2, D=3; A
        // yields Definition(None), B and D yield Level 0 Bullet, and C yields Continuation.
        if (runningIndex++ != targetIndex)
            return NotFound.Instance;

        // A paragraph outside any list keeps None whatever its position.
        if (definition.IsNone)
            return new Definition(definition);

        return blockIndex switch
        {
            0 => new Definition(definition),
            _ => Continuation.Instance
        };
    }

    private static ListDefinition IncrementListDefinition(ListDefinition previous)
    {
        // A list with no enclosing list style starts at level 0 with Bullet; a list inside a list
        // item gets that item's style and one level more. An item whose style is None also makes a
        // list nested in it start again at level 0.
        if (previous.Style == BulletStyle.None)
        {
            return new ListDefinition(
                Level: 0,
                Style: BulletStyle.Bullet);
        }

        return previous with
        {
            Level = previous.Level + 1
        };
    }

    private static BulletStyle GetBulletStyle(
        BulletStyle? fromListItem,
        int depth)
    {
        // An explicit item style wins; otherwise items of top-level lists (depth 0) get Bullet and
        // items of nested lists get Numeric.
        if (fromListItem is not null)
            return fromListItem.Value;

        if (depth <= 0)
            return BulletStyle.Bullet;

        return BulletStyle.Numeric;
    }

    /// <summary>
    /// Outcome of the walk: NotFound lets the search continue, while Definition and Continuation
    /// stop it and are returned unchanged up the recursion.
    /// </summary>
    private interface IEvaluationData
    {
    }

    private sealed record NotFound : IEvaluationData
    {
        public static readonly NotFound Instance = new();
    }

    private sealed record Continuation : IEvaluationData
    {
        public static readonly Continuation Instance = new();
    }

    private sealed record Definition(
        ListDefinition Source)
        : IEvaluationData;
}
