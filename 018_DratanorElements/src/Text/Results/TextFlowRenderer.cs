/*
 * Lays out a sequence of text blocks as flow blocks of wrapped lines and reports their overall
 * width and height. Render walks the top-level blocks in order. RenderBlock sends lists to
 * RenderListBlock, which numbers the items and recurses through RenderListItem, and sends
 * paragraphs to RenderParagraph, which breaks the content into lines with RenderLines. When
 * trimming is on and the text is too tall, Render rolls back to a saved snapshot and re-renders a
 * block in vertical clipping mode. RenderLines likewise redoes its last fitting line in clipped
 * mode.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable;
namespace Dratanor.Elements.Text.Results;
public static class TextFlowRenderer
{
    public static TextRenderResult Render(IEnumerable<ITextBlock> source, TextBlockRenderSettings settings, ITextMeasurer textMeasurer)
    {
        var renderedWidth = 0.0;
        var renderedHeight = 0.0;
        // Stays null until the first flow block is seen. Only that block's top spacing and the
        // latest block's bottom spacing are taken off the total height.
        double? firstParagraphTopSpacing = null;
        var lastParagraphBottomSpacing = 0.0;
        ImmutableArray<TextFlowBlock>.Builder builder = ImmutableArray.CreateBuilder<TextFlowBlock>();

        // Materialized once because the loop indexes the blocks and may step back to revisit an
        // earlier one.
        IReadOnlyList<ITextBlock> blocks = source as IReadOnlyList<ITextBlock> ?? source.ToImmutableArray();

        var isInVerticalClippingMode = false;
        // Holds one snapshot per block: the builder count and rendered size before that block. It
        // is used to undo the block's output on rollback.
        var renderData = new BlockRenderData[blocks.Count];

        var i = 0;
        while (i < blocks.Count)
        {
            var block = blocks[i];
            renderData[i] = new BlockRenderData(block, builder.Count, new Size(renderedWidth, renderedHeight));

            // Outside clipping mode the height is unlimited, so each block is laid out in full. In
            // clipping mode a block gets only the height left below the blocks already kept, never
            // less than zero.
            var availableHeight = isInVerticalClippingMode
                                      ? Math.Max(0, settings.AvailableSize.Height - renderedHeight)
                                      : double.PositiveInfinity;

            var blockAvailableSize = new Size(settings.AvailableSize.Width, availableHeight);
            var renderSettings = settings with
            {
                AvailableSize = blockAvailableSize,
            };

            foreach (var flowBlock in RenderBlock(block, renderSettings, textMeasurer, ListDefinition.None, ListItemIndex.None, 0, isInVerticalClippingMode))
            {
                // These heights include each block's paragraph spacing. The outer spacing of the
                // first and last block is removed before any comparison with the available height.
                renderedHeight += flowBlock.Height + flowBlock.ParagraphSpacing;
                renderedWidth = Math.Max(renderedWidth, flowBlock.Width);

                if (!firstParagraphTopSpacing.HasValue)
                {
                    firstParagraphTopSpacing = flowBlock.CalculateTopSpacing();
                }

                lastParagraphBottomSpacing = flowBlock.CalculateBottomSpacing();

                builder.Add(flowBlock);
            }

            var totalParagraphSpacing = firstParagraphTopSpacing.GetValueOrDefault() + lastParagraphBottomSpacing;

            // In clipping mode the block was rendered with limited height. If it produced at least
            // one flow block and the total fits, it becomes the last block and layout ends.
            if (isInVerticalClippingMode)
            {
                if (builder.Count > renderData[i].InitialBuilderCount)
                {
                    if ((renderedHeight - totalParagraphSpacing).IsLessThanOrCloseTo(settings.AvailableSize.Height))
                    {
                        break;
                    }
                }

                // Not even the first block fits, so the whole result is empty, with zero size and
                // spacing.
                if (i == 0)
                {
                    return new TextRenderResult(0, ImmutableArray<TextFlowBlock>.Empty, 0, 0);
                }

                // The block produced nothing or still overflows, so step back and re-render the
                // previous block in clipping mode from its own snapshot. Example: available height
                // 100, block A ends at 40 and block B at 120. B is retried with 60 left; if B
                // yields no lines, A is retried with 100 so that its last lines get trimmed.
                i--;
                var previousBlockData = renderData[i];
                renderedHeight = previousBlockData.InitialSize.Height;
                renderedWidth = previousBlockData.InitialSize.Width;
                builder.Count = previousBlockData.InitialBuilderCount;
                isInVerticalClippingMode = true;
            }
            else
            {
                if (settings.TextTrimming != TextTrimming.None)
                {
                    // Since the height of the last paragraph should not include the paragraph spacing, we have
                    // to subtract it below.
                    var nonSpacedHeight = renderedHeight - totalParagraphSpacing;
                    // Overflow in normal mode: undo this block's output and loop without advancing
                    // i. The same block is then rendered again in clipping mode with only the
                    // remaining height.
                    if (nonSpacedHeight.GreaterThan(settings.AvailableSize.Height))
                    {
                        var previousBlockData = renderData[i];
                        renderedHeight = previousBlockData.InitialSize.Height;
                        renderedWidth = previousBlockData.InitialSize.Width;
                        builder.Count = previousBlockData.InitialBuilderCount;
                        isInVerticalClippingMode = true;
                        continue;
                    }
                }
                i++;
            }
        }

        var topSpacing = firstParagraphTopSpacing.GetValueOrDefault();
        // The outer spacings were counted in renderedHeight but are not part of the content
        // height. The top spacing is returned separately, and the first and last flow blocks are
        // trimmed to match.
        renderedHeight -= lastParagraphBottomSpacing + topSpacing;

        if (builder.Count > 0)
        {
            var lastIndex = builder.Count - 1;
            builder[0] = builder[0].TrimTopSpacing();
            builder[lastIndex] = builder[lastIndex].TrimBottomSpacing();
        }

        var finalBlocks = builder.ToImmutable();
        return new TextRenderResult(topSpacing, finalBlocks, renderedWidth, renderedHeight);
    }

    /// <summary>
    /// Any block type other than a list or a paragraph throws.
    /// </summary>
    private static IEnumerable<TextFlowBlock> RenderBlock(ITextBlock source, TextBlockRenderSettings settings, ITextMeasurer textMeasurer, ListDefinition listDefinition, ListItemIndex currentListIndex, int listItemBlockIndex, bool isInVerticalClippingMode) => source switch
    {
        TextListBlock textList => RenderListBlock(textList, settings, textMeasurer, currentListIndex, isInVerticalClippingMode),
        TextParagraph textParagraph => RenderParagraph(textParagraph, settings, textMeasurer, listDefinition, currentListIndex, listItemBlockIndex, isInVerticalClippingMode),
        _ => throw new NotSupportedException($"Unsupported text block type: [{source.GetType()}]"),
    };

    private static ImmutableList<TextFlowLine> RenderLines(IDocumentIterator iterator, TextBlockRenderSettings settings, TextRuler ruler, DoubleT lineHeight, TextWrapping textWrapping, ListDefinition listDefinition, ListItemIndex currentListIndex, bool isInVerticalClippingMode, ITextMeasurer textMeasurer)
    {
        var builder = ImmutableList.CreateBuilder<TextFlowLine>();
        var renderedHeight = 0.0;
        var isInClippedMode = false;
        // previousIterPos and previousIterator hold where the current line starts. eIterPos and
        // eIterator, copied from them before each line, hold where the last added line starts;
        // rendering resumes there when that line has to be redone.
        var previousIterPos = iterator.Index;
        var previousIterator = iterator;

        while (true)
        {
            // An empty paragraph, or content that ends directly after a line break, still gets one
            // empty line styled from the initial style or the last chunk. In any other case the
            // data is used up and the loop ends.
            if (!iterator.HasMoreData)
            {
                if (iterator.Index == 0)
                {
                    iterator = new EmptyLineIterator(iterator.InitialStyle);
                }
                else if (iterator.IsDirectlyAfterLineBreak(out var lastChunk))
                {
                    iterator = new EmptyLineIterator(lastChunk.CalculateInitialStyle());
                }
                else
                {
                    break;
                }
            }

            var eIterPos = previousIterPos;
            var eIterator = previousIterator;
            previousIterPos = iterator.Index;
            previousIterator = iterator;

            var isFirstLine = builder.Count == 0;
            var flowLine = TextFlowLineRenderer.RenderLine(
                iterator,
                settings,
                ruler,
                lineHeight,
                textWrapping,
                textMeasurer,
                listDefinition,
                currentListIndex,
                isFirstLine,
                isInClippedMode,
                isInVerticalClippingMode);

            // We skip these calculations if already in clipping mode, thereby rendering the last line,
            // as the line break chunk is included in the previous line.

            if (!isInClippedMode && settings.TextTrimming != TextTrimming.None)
            {
                // Only the new line's top and descent must fit, not its full height. On overflow
                // the previously added line is removed and re-rendered from its start in clipped
                // mode, and the loop stops after adding it. If no line has been added yet, the
                // paragraph yields no lines.
                if ((renderedHeight + flowLine.Top + flowLine.Descent).GreaterThan(settings.AvailableSize.Height))
                {
                    if (builder.Count == 0)
                    {
                        break;
                    }

                    builder.RemoveAt(builder.Count - 1);
                    iterator = eIterator;
                    iterator.SeekTo(eIterPos);
                    isInClippedMode = true;
                    continue;
                }
                else
                {
                    // The line fits but either ends the data or did not advance the iterator. In
                    // both cases rewind to this line's start and render it once more in clipped
                    // mode, which also ends the loop.
                    if (!iterator.HasMoreData || iterator.Index == previousIterPos)
                    {
                        iterator.SeekTo(previousIterPos);
                        isInClippedMode = true;
                        continue;
                    }
                }
            }

            builder.Add(flowLine);
            renderedHeight += flowLine.Height;

            if (isInClippedMode)
            {
                break;
            }
        }

        return builder.ToImmutable();
    }

    private static IEnumerable<TextFlowBlock> RenderListBlock(TextListBlock source, TextBlockRenderSettings settings, ITextMeasurer textMeasurer, ListItemIndex currentListIndex, bool isInVerticalClippingMode)
    {
        var listDefinition = new ListDefinition(source.BulletStyle, source.BulletColor, source.BulletSize);
        var initialListIndex = currentListIndex.IncrementLevel();
        // Counts only non-empty items, so an empty item does not use up a number. Example: items
        // A, an empty item and B get indexes 0 (active), 1 (inactive) and 1 (active).
        var nextIndex = 0u;
        for (var i = 0; i < source.Items.Length; ++i)
        {
            var innerItem = source.Items[i];
            var listIndex = SetListIndex(initialListIndex, nextIndex, innerItem);
            if (listIndex.Index.IsActive)
            {
                nextIndex++;
            }

            var flowBlocks = RenderListItem(innerItem, settings, textMeasurer, listDefinition, listIndex, isInVerticalClippingMode);
            foreach (var item in flowBlocks)
            {
                yield return item;
            }
        }
    }

    private static IEnumerable<TextFlowBlock> RenderListItem(TextListItem source, TextBlockRenderSettings settings, ITextMeasurer textMeasurer, ListDefinition listDefinition, ListItemIndex currentListIndex, bool isInVerticalClippingMode)
    {
        for (var i = 0; i < source.Blocks.Length; ++i)
        {
            var block = source.Blocks[i];
            // The block index lets RenderParagraph give a bullet only to the first block of the
            // item.
            var innerFlowBlocks = RenderBlock(block, settings, textMeasurer, listDefinition, currentListIndex, i, isInVerticalClippingMode);
            foreach (var item in innerFlowBlocks)
            {
                yield return item;
            }
        }
    }

    private static IEnumerable<TextFlowBlock> RenderParagraph(TextParagraph source, TextBlockRenderSettings settings, ITextMeasurer textMeasurer, ListDefinition listDefinition, ListItemIndex currentListIndex, int listItemBlockIndex, bool isInVerticalClippingMode)
    {
        // Blocks after the first one in a list item are rendered without a bullet or list index.
        if (listItemBlockIndex > 0)
        {
            listDefinition = ListDefinition.None;
            currentListIndex = ListItemIndex.None;
        }

        var flowLines = RenderLines(
            new ParagraphContentIterator(source.Content),
            settings,
            source.Ruler,
            source.LineHeight,
            source.TextWrapping,
            listDefinition,
            currentListIndex,
            isInVerticalClippingMode,
            textMeasurer);

        // No lines, as when even the first line does not fit the height, means no flow block is
        // produced.
        if (flowLines.Count == 0)
        {
            yield break;
        }

        var textAlignment = source.HorizontalAlignment.ToTextAlignment();
        yield return TextFlowBlock.Create(flowLines, source.TextWrapping, textAlignment, source.Ruler, listDefinition, currentListIndex, source.ParagraphSpacing);
    }

    private static ListItemIndex SetListIndex(ListItemIndex initialLevelIndex, uint nextIndex, TextListItem innerItem)
    {
        // An item counts as empty when it has no blocks or a single paragraph with empty content.
        // An item holding only a nested list is not empty.
        bool IsListItemEmpty()
        {
            if (innerItem.Blocks.Length == 0)
            {
                return true;
            }

            if (innerItem.Blocks.Length == 1)
            {
                return innerItem.Blocks[0] is TextParagraph { Content.IsEmpty: true };
            }

            return false;
        }

        var levelIndex = IsListItemEmpty() ? LevelIndex.Inactive(nextIndex) : LevelIndex.Active(nextIndex);
        return initialLevelIndex.SetIndex(levelIndex);
    }

    /// <summary>
    /// Snapshot taken before a block is rendered. It is restored when that block or a later one is
    /// rolled back.
    /// </summary>
    private sealed record BlockRenderData(ITextBlock Block, int InitialBuilderCount, Size InitialSize);
}
