/*
 * Turns a text syntax node into text blocks, where each direct child becomes a paragraph built
 * character by character in a ParagraphContentBuilder. Render first fills parallel arrays with
 * every rendered paragraph and its list definition. It then walks them, yielding plain paragraphs
 * as they are and folding runs of list paragraphs into nested TextListBlocks through
 * ListBuilder.BuildList. Number and date-time runs use one style for the whole run and are kept
 * from wrapping, while plain text runs resolve a style per character.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Text;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Grunt.Chromatics;
using FontStyle = Dratanor.Library.Serializable.Typography.FontStyle;

namespace Dratanor.Oak.Core.Modification.Renderers;

public static class ElementTextRenderer{
    private static class ListBuilder{
        /// <summary>
        /// When shouldAppend is set and an item exists, the block joins the last item instead of
        /// starting a new one. With an empty builder it falls back to a new item, so a continuation
        /// or a nested list at the very start still gets placed.
        /// </summary>
        private static void PushBlock(ITextBlock block, bool shouldAppend, ImmutableArray<TextListItem>.Builder builder){
            if (shouldAppend && builder.Count > 0){
                var current = builder.Count - 1;
                builder[current] = builder[current].Append(block);
                return;
            }
            builder.Add(TextListItem.Create([block]));
        }

        /// <summary>
        /// Collects paragraphs from start into a list at the given level and returns that list with
        /// the index of its last consumed paragraph. The two arrays are parallel and must have
        /// equal length.
        /// </summary>
        public static (TextListBlock block, int endAt) BuildList(TextParagraph[] paragraphs,
            IListDefinition[] defs, int start, int level){
            if (start < 0 || start >= paragraphs.Length){
                throw new ArgumentOutOfRangeException(nameof(start), "start must be within bounds of paragraphs");
            }

            if (paragraphs.Length != defs.Length){
                throw new ArgumentException("paragraphs must have the same number of items as defs", nameof(paragraphs));
            }

            var itemsBuilder = ImmutableArray.CreateBuilder<TextListItem>();
            var i = start;
            while (i < paragraphs.Length){
                // Stops at a shallower paragraph, or at a same-level one whose style differs from
                // the list's first paragraph; that paragraph is left for the caller to start a new
                // list.
                if (defs[i].Level < level || (defs[i].Level == level && (defs[i].Style != defs[start].Style))){
                    break;
                }

                // A same-level paragraph either continues the previous item, when its definition
                // is a ContinuationListDefinition, or starts a new item.
                if (defs[i].Level == level){
                    PushBlock(paragraphs[i], defs[i] is ContinuationListDefinition, itemsBuilder);
                    i += 1;
                    continue;
                }

                // A deeper paragraph starts a recursive sub-list that is attached to the current
                // item, and resuming at endAt + 1 skips what the sub-list consumed. Example:
                // levels 0,1,1,0 with one style give item A, then a sub-list of paragraphs 1–2
                // attached to A (endAt 2), then a new item for paragraph 3.
                var (blockAtLevel, endAt) = BuildList(paragraphs, defs, i, level + 1);
                PushBlock(blockAtLevel, true, itemsBuilder);
                i = endAt + 1;
            }

            // i stopped at the first paragraph not taken or at the array length, so i - 1 is the
            // last one consumed. Style, bullet color and bullet size all come from the first
            // paragraph.
            return (new TextListBlock(itemsBuilder.ToImmutable(), defs[start].Style, defs[start].BulletColor, defs[start].BulletSize), i - 1);
        }
    }

    /// <summary>
    /// Resolves font family, size, weight, style, decorations, color and baseline for one node into
    /// a CharacterStyle. It is used for paragraphs, whole runs, and each character of a plain text
    /// run.
    /// </summary>
    public static CharacterStyle CreateStyle(ISyntaxNodePath path, ISyntaxPropertyResolver properties){
        var fontFamily = properties.ResolveValue<ImmutableFontFamily, FontFamilyProperty>(path);
        var fontSize = properties.ResolveValue<double, FontSizeProperty>(path);
        var fontWeight = properties.ResolveValue<FontWeight, FontWeightProperty>(path);
        var fontStyle = properties.ResolveValue<FontStyle, FontStyleProperty>(path);
        var underline = properties.ResolveValue<bool, FontUnderlineProperty>(path);
        var strikethrough = properties.ResolveValue<bool, FontStrikethroughProperty>(path);
        var foregroundColor = properties.ResolveValue<Color, ForegroundProperty>(path);
        var baselineAlignment = properties.ResolveValue<BaselineAlignment, BaselineAlignmentProperty>(path);

        return new CharacterStyle(new ImmutableFont(new ImmutableTypeface(fontFamily,
            fontWeight,
            fontStyle,
            underline,
            strikethrough),
            fontSize),
            foregroundColor,
            baselineAlignment);
    }
    
    /// <summary>
    /// Sets the run's style once, then appends each child character under a prevent-wrapping hint
    /// that the using declaration keeps active until the method returns. Each child must carry a
    /// TextCharacterAnnotation, or the cast throws InvalidCastException.
    /// </summary>
    private static void RenderDateTimeRun(ISyntaxNodePath path, ISyntaxPropertyResolver properties, ParagraphContentBuilder builder){
        var runStyle = CreateStyle(path, properties);
        builder.Append(runStyle);

        using var _ = builder.UseRenderingHint(RenderingHintKind.PreventWrapping);
        foreach (var child in path.GetDirectDescendents()){
            var ann = (TextCharacterAnnotation)child.Current.Annotation;
            builder.Append(ann.Character);
        }
    }

    /// <summary>
    /// Any annotation other than a line break, number run or date-time run is rendered as a plain
    /// text run.
    /// </summary>
    private static void RenderInlines(ISyntaxNodePath path, ISyntaxPropertyResolver properties, ParagraphContentBuilder builder){
        switch (path.Current.Annotation){
            case LineBreakAnnotation:
                builder.AppendLineBreak();
                break;
            case NumberRunAnnotation:
                RenderNumberRun(path, properties, builder);
                break;
            case DateTimeRunAnnotation:
                RenderDateTimeRun(path, properties, builder);
                break;
            default:
                RenderTextRun(path, properties, builder);
                break;
        }
    }
    
    /// <summary>
    /// Behaves exactly like RenderDateTimeRun: one style for the whole run, with characters
    /// appended under the prevent-wrapping hint.
    /// </summary>
    private static void RenderNumberRun(ISyntaxNodePath path, ISyntaxPropertyResolver properties, ParagraphContentBuilder builder){
        var runStyle = CreateStyle(path, properties);
        builder.Append(runStyle);

        using var _ = builder.UseRenderingHint(RenderingHintKind.PreventWrapping);
        foreach (var child in path.GetDirectDescendents()){
            var ann = (TextCharacterAnnotation)child.Current.Annotation;
            builder.Append(ann.Character);
        }
    }

    private static TextParagraph RenderParagraph(ISyntaxNodePath path, ISyntaxPropertyResolver properties){
        // The paragraph's own style seeds the builder as its default before any inline content is
        // added.
        var builder = new ParagraphContentBuilder(CreateStyle(path, properties));

        foreach (var child in path.GetDirectDescendents()){
            RenderInlines(child, properties, builder);
        }

        // Alignment, wrapping, spacing, line height and ruler indentation are resolved from the
        // paragraph node itself after its inlines are appended; tab stops always use the default
        // settings.
        var horizontalAlignment = properties.ResolveValue<HorizontalAlignment, HorizontalAlignmentProperty>(path);
        var textWrapping = properties.ResolveValue<TextWrapping, TextWrappingProperty>(path);
        var paragraphSpacing = properties.ResolveValue<double, ParagraphSpacingProperty>(path);
        var lineHeight = properties.ResolveValue<DoubleT, LineHeightProperty>(path);

        var rulerLeftIndentation = properties.ResolveValue<double, RulerLeftIndentationProperty>(path);
        var rulerRightIndentation = properties.ResolveValue<double, RulerRightIndentationProperty>(path);
        var rulerFirstLineIndentation = properties.ResolveValue<double, RulerFirstLineIndentationProperty>(path);
        var rulerHangingIndentation = properties.ResolveValue<double, RulerHangingIndentationProperty>(path);
        var ruler = new TextRuler(new ParagraphIndentation(rulerLeftIndentation, rulerRightIndentation, rulerFirstLineIndentation, rulerHangingIndentation), TabstopSettings.Default);

        return new TextParagraph(builder.Build(), horizontalAlignment, textWrapping, ruler, paragraphSpacing, lineHeight);
    }
    
    /// <summary>
    /// Each character's style is resolved from its own node, which preserves per-character
    /// formatting inside an ordinary run.
    /// </summary>
    private static void RenderTextRun(ISyntaxNodePath path, ISyntaxPropertyResolver properties, ParagraphContentBuilder builder){
        foreach (var child in path.GetDirectDescendents()){
            var runStyle = CreateStyle(child, properties);
            var ann = (TextCharacterAnnotation)child.Current.Annotation;
            builder.Append(ann.Character, runStyle);
        }
    }
    
    /// <summary>
    /// As an iterator, this does no work until enumeration begins; it then renders every paragraph
    /// before the first yield, because BuildList needs the full arrays to look ahead.
    /// </summary>
    public static IEnumerable<ITextBlock> Render(ISyntaxNodePath path, ISyntaxPropertyResolver properties){
        var descendants = path.GetDirectDescendents().ToImmutableArray();
        var listDefs = new IListDefinition[descendants.Length];
        var paragraphs = new TextParagraph[descendants.Length];
        for (var i = 0; i < descendants.Length; i += 1){
            paragraphs[i] = RenderParagraph(descendants[i], properties);
            listDefs[i] = properties.ResolveValue<IListDefinition, ListDefinitionProperty>(descendants[i]);
        }

        for (var i = 0; i < paragraphs.Length;){
            // A paragraph without a list definition is yielded alone. Otherwise BuildList at level
            // 0 consumes the list starting here, and the loop resumes after its last paragraph.
            // Example: none, list, list, none gives paragraph 0, then one list of paragraphs 1–2,
            // then paragraph 3.
            if (listDefs[i].IsNone){
                yield return paragraphs[i];
                i += 1;
                continue;
            }
            var (block, endAt) = ListBuilder.BuildList(paragraphs, listDefs, i, 0);
            yield return block;
            i = endAt + 1;
        }
    }
}
