/*
 * Helpers that reshape text content into paragraphs, merge content, find a common style, and
 * convert content to Text.
 */
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Data.Infrastructure
{
    public static class TextContentExtensions
    {
        /// <summary>
        /// A run is wrapped in a one-paragraph array, a paragraph is returned as itself, and Text
        /// returns its own paragraphs. Any other type is flattened to plain text inside a new
        /// TextRun paragraph.
        /// </summary>
        public static ImmutableArray<IParagraph> GetParagraphs(this ITextContent textContent)
        {
            switch (textContent)
            {
                case IRun run:
                    return ImmutableArray.Create((IParagraph)Paragraph.Create(run));
                case IParagraph paragraph:
                    return ImmutableArray.Create(paragraph);
                case Text text:
                    return text.Paragraphs;
                default:
                    return ImmutableArray.Create((IParagraph)Paragraph.Create(TextRun.FromString(textContent.ToPlainText())));
            }
        }
        
        /// <summary>
        /// Appends the argument's paragraphs after self's. For example, a run merged with a
        /// two-paragraph Text yields a Text with three paragraphs.
        /// </summary>
        public static ITextContent Merge(this ITextContent self, ITextContent textContent)
        {
             var paragraphs = self.GetParagraphs().AddRange(textContent.GetParagraphs());
             return new Text(paragraphs);
        }

        /// <summary>
        /// Returns null for unknown content types and for content whose runs have more than one
        /// non-empty style.
        /// </summary>
        public static TextStyle TextStyleForContent(this ITextContent content)
        {
            TextStyle resolvedStyle;

            switch (content)
            {
                case IRun run:
                    resolvedStyle = run.TextStyle;
                    break;
                case Text text:
                    resolvedStyle = ResolveTextTextStyle(text);
                    break;
                case IParagraph paragraph:
                    resolvedStyle = ResolveParagraphTextStyle(paragraph);
                    break;
                default:
                    resolvedStyle = null;
                    break;
            }

            return resolvedStyle;
        }
        
        /// <summary>
        /// Paragraph and run content are wrapped into Text. Any other type raises
        /// NotImplementedException.
        /// </summary>
        public static Text ToNormalizedText(this ITextContent content)
        {
            switch (content)
            {
                case Text t:
                    return t;
                case Paragraph p:
                    return Text.Create(p);
                case IRun run:
                    return Text.CreateSimple(run);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Ignores runs with an Empty style. If there are runs but none has a non-empty style, the
        /// result is Empty. One distinct style is returned as the result, and several distinct
        /// styles, or no runs at all, give null. For example, styles A, Empty, A give A, while A
        /// and B give null.
        /// </summary>
        private static TextStyle ResolveParagraphTextStyle(params IParagraph[] paragraphs)
        {
            var uniqueStyles = paragraphs.SelectMany(p => p.Runs.Select(r => r.TextStyle).Where(ts => !ts.Equals(TextStyle.Empty))).Distinct();
            if (!uniqueStyles.Any() && paragraphs.Any(p => p.Runs.Any())) return TextStyle.Empty;
            return uniqueStyles.Count() == 1 ? uniqueStyles.Single() : null;
        }

        private static TextStyle ResolveTextTextStyle(Text text) => ResolveParagraphTextStyle(text.Paragraphs.ToArray());
    }
}
