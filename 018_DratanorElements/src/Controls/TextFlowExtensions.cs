/*
 * Adds text extraction and fluent setters for text flows; each setter copies the node with one
 * property changed and passes it to WithNode.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Text;

namespace Dratanor.Elements.Controls
{
    public static class TextFlowExtensions
    {
        public static string GetText(this TextFlow textFlow)
        {
            var s = new StringBuilder();

            foreach (TextParagraph paragraph in textFlow.Blocks.OfType<TextParagraph>())
            {
                // Unlike ToPlainString, each paragraph is followed by a line break, including the
                // last one.
                s.AppendLine(paragraph.GetText());
            }

            return s.ToString();
        }

        /// <summary>
        /// Returns true at the first list block, whatever it contains, or at the first non-empty
        /// paragraph. Otherwise it returns false, so all-empty paragraphs or no blocks give false.
        /// </summary>
        public static bool HasContent(this TextFlow self)
        {
            bool hasContent = false;
            foreach (ITextBlock block in self.Blocks)
            {
                if (block is TextListBlock)
                {
                    return true;
                }

                if (block is TextParagraph paragraph)
                {
                    hasContent |= !paragraph.Content.IsEmpty;
                    if (hasContent)
                    {
                        return true;
                    }
                }
            }

            return hasContent;
        }

        public static T WithBlocks<T>(this T self, ImmutableArray<ITextBlock> blocks) where T : TextFlow
        {
            // The record `with` copy keeps rotation, measurer, trimming and clipping unchanged.
            return self.WithNode(self.TextFlowNode with { Blocks = blocks });
        }

        public static T WithInternalClipping<T>(this T self, bool internalClipping) where T : TextFlow
        {
            return self.WithNode(self.TextFlowNode with { InternalClipping = internalClipping });
        }

        public static T WithRotation<T>(this T self, double rotation) where T : TextFlow
        {
            return self.WithNode(self.TextFlowNode with { Rotation = rotation });
        }

        public static T WithTextTrimming<T>(this T self, TextTrimming textTrimming) where T : TextFlow
        {
            return self.WithNode(self.TextFlowNode with { TextTrimming = textTrimming });
        }
    }
}
