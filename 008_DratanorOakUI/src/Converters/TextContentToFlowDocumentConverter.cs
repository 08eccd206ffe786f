/*
 * Translates between the app's Text model and WPF FlowDocuments in both directions, either as a
 * binding converter or through the static methods. Going out, each Paragraph block becomes a WPF
 * Paragraph and each run becomes a WPF Run or LineBreak, with ApplyStyle mapping the run's
 * TextStyle onto the inline's properties. Coming back, each WPF Paragraph is flattened into runs
 * whose TextStyle is rebuilt by comparing inline properties against the document's own values, and
 * the result is reduced to the simplest Text shape. Both directions share the 0.67 sub/superscript
 * scale and the high-contrast attached property, so changing one side means changing the other to
 * match.
 */
using Dratanor.Data.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using Dratanor.Data.TextRendering;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Oak.UI.Attachers;
using Dratanor.Data.Parsing;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable.Typography;
using Grunt.Chromatics;
using System.Linq;
using System.Text;

namespace Dratanor.Oak.UI.Converters
{
    public class TextContentToFlowDocumentConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Builds Text from a document. Non-paragraph blocks are skipped, then a single paragraph
        /// is narrowed to a number or a single inline where possible, and otherwise all blocks are
        /// kept.
        /// </summary>
        public static Text ConvertFromFlowDocument(System.Windows.Documents.FlowDocument flowDocument)
        {
            var blockBuilder = ImmutableArray.CreateBuilder<Paragraph>();

            foreach (var block in flowDocument.Blocks)
            {
                var paragraph = ConvertBack(block, flowDocument);

                if (paragraph.HasValue)
                {
                    blockBuilder.Add(paragraph.Value);
                }
            }

            var blocks = blockBuilder.ToImmutable();

            if (blocks.Length == 0)
            {
                return Text.Empty;
            }

            // A lone paragraph whose runs are all text and together parse as a number becomes a
            // NumberRun with the first run's style. For example, runs "12" and "5" join to "125".
            if (blocks.Length == 1)
            {
                if (TryConvertToNumber(blocks[0], out var number))
                {
                    return Text.FromInline(new NumberRun(number, blocks[0].Inlines[0].TextStyle));
                }

                // Otherwise a lone paragraph with exactly one inline is returned as that inline
                // rather than as a block.
                if (blocks[0].Inlines.Length == 1)
                {
                    return Text.FromInline(blocks[0].Inlines[0]);
                }
            }

            return Text.FromBlocks(blocks);
        }

        public static System.Windows.Documents.FlowDocument ConvertToFlowDocument(Text textContent)
        {
            if (textContent == null) throw new ArgumentNullException(nameof(textContent));

            var doc = new System.Windows.Documents.FlowDocument();

            ConvertToFlowDocument(doc, textContent);

            return doc;
        }

        public static void ConvertToFlowDocument(
            System.Windows.Documents.FlowDocument doc,
            Text text)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));

            // Clearing first makes this call replace the document's content rather than append to
            // it.
            doc.Blocks.Clear();

            foreach (var block in text.Blocks)
            {
                doc.Blocks.Add(Convert(doc, block));
            }
        }

        /// <summary>
        /// Writes only the style values that are set, so unset ones keep inheriting from the
        /// document.
        /// </summary>
        private static void ApplyStyle(
            System.Windows.Documents.FlowDocument parent,
            System.Windows.Documents.Inline inline,
            TextStyle textStyle)
        {
            double? fontSize = textStyle.FontSize;

            if (textStyle.BaselineAlignment.HasValue)
            {
                // Sub- and superscript shrink the text to 67% of its size, using the document's
                // size when the style has none. For example, a 12pt document gives 12 * 0.67 =
                // 8.04pt. CalculateTextStyle divides by the same factor to recover the size.
                fontSize = fontSize ?? parent.FontSize;

                switch (textStyle.BaselineAlignment.Value)
                {
                    case Dratanor.Elements.Text.BaselineAlignment.Subscript:
                        inline.BaselineAlignment = System.Windows.BaselineAlignment.Bottom;
                        fontSize = fontSize * 0.67;
                        break;
                    case Dratanor.Elements.Text.BaselineAlignment.Superscript:
                        inline.BaselineAlignment = System.Windows.BaselineAlignment.Top;
                        fontSize = fontSize * 0.67;
                        break;
                    default:
                        break;
                }
            }

            if (textStyle.FontFamily != null)
            {
                inline.FontFamily = FontFamilyConverter.Convert(textStyle.FontFamily, s_fallbackFontFamily);
            }

            if (fontSize.HasValue)
            {
                inline.FontSize = fontSize.Value;
            }

            // A high-contrast color sets no brush, so the inline keeps the inherited foreground.
            // The attached flag records which case applied so that GetFontColorCore can restore it
            // when reading back.
            if (textStyle.ForegroundColor.HasValue)
            {
                bool isHighContrast = textStyle.ForegroundColor.Value.IsHighContrast;

                if (!isHighContrast)
                {
                    inline.Foreground = new System.Windows.Media.SolidColorBrush(textStyle.ForegroundColor.Value.Color.ToWpf());
                }

                FlowDocumentAttachedProperties.SetHighContrastProperty(inline, isHighContrast);
            }

            // False and null both leave weight, style and decorations unset.
            if (textStyle.IsBold.HasValue && textStyle.IsBold.Value)
            {
                inline.FontWeight = System.Windows.FontWeights.Bold;
            }

            if (textStyle.IsItalic.HasValue && textStyle.IsItalic.Value)
            {
                inline.FontStyle = System.Windows.FontStyles.Italic;
            }

            if (textStyle.IsUnderline.HasValue && textStyle.IsUnderline.Value)
            {
                inline.TextDecorations = System.Windows.TextDecorations.Underline;
            }
        }

        /// <summary>
        /// Each property is reported only when it differs from the document's value and is null
        /// otherwise, so unchanged formatting round-trips as unset. TextAlignment is never derived
        /// here, and the first TextStyle argument is always null.
        /// </summary>
        private static TextStyle CalculateTextStyle(System.Windows.Documents.Inline inline, System.Windows.Documents.FlowDocument parent)
        {
            Maybe<ImmutableFontFamily> fontFamily = inline.FontFamily.Equals(parent.FontFamily) ?
                Maybe<ImmutableFontFamily>.Empty : FontFamilyConverter.ConvertBack(inline.FontFamily);

            double? fontSize = inline.FontSize != parent.FontSize ? inline.FontSize : null;
            bool? isBold = inline.FontWeight != parent.FontWeight ? inline.FontWeight == System.Windows.FontWeights.Bold : null;
            bool? isItalic = inline.FontStyle != parent.FontStyle ? inline.FontStyle == System.Windows.FontStyles.Italic : null;
            // Underline compares the decoration collection by content against the document's
            // TextDecorations value. It reports true only when the inline holds the shared
            // Underline collection.
            bool? isUnderline = !inline.TextDecorations.SequenceEqual(parent.GetValue(System.Windows.Documents.Span.TextDecorationsProperty) as System.Windows.TextDecorationCollection) ? inline.TextDecorations == System.Windows.TextDecorations.Underline : null;
            TextAlignment? textAlignment = null;
            Dratanor.Elements.Text.BaselineAlignment? baselineAlignment = inline.BaselineAlignment switch
            {
                System.Windows.BaselineAlignment.Top => Dratanor.Elements.Text.BaselineAlignment.Superscript,
                System.Windows.BaselineAlignment.Bottom => Dratanor.Elements.Text.BaselineAlignment.Subscript,
                _ => null,
            };

            // Undoes the 0.67 shrink from ApplyStyle: an 8.04pt superscript in a 12pt document
            // yields 8.04 / 0.67 = 12. A size equal to the document's stays null and remains null
            // here.
            switch (inline.BaselineAlignment)
            {
                case System.Windows.BaselineAlignment.Top:
                    fontSize = fontSize / 0.67;
                    break;
                case System.Windows.BaselineAlignment.Bottom:
                    fontSize = fontSize / 0.67;
                    break;
                default:
                    break;
            }

            // The inline's color wins, and the document's color is used when the inline has none.
            // A color equal to the document's is dropped to null. GetFontColor yields null for any
            // element without the high-contrast flag set, so only flagged elements contribute a
            // color.
            FontColor? newForegroundColor = GetFontColor(inline);
            FontColor? parentForegroundColor = GetFontColor(parent);
            FontColor? fontColor = null;
            if (newForegroundColor != null)
                fontColor = newForegroundColor.Value;
            if (newForegroundColor == null && parentForegroundColor != null)
                fontColor = parentForegroundColor.Value;
            if (newForegroundColor != null && parentForegroundColor != null && newForegroundColor.Value.Color == parentForegroundColor.Value.Color)
            {
                fontColor = null;
            }

            return new TextStyle(null, fontColor, fontFamily.GetValueOrDefault(), fontSize, isBold, isItalic, isUnderline, textAlignment, baselineAlignment);
        }

        /// <summary>
        /// Flattens an inline tree. Runs and LineBreaks map one to one, LineBreaks carry no style,
        /// and Spans are walked recursively with their children yielded in order. Any other inline
        /// type yields nothing. Styles are measured against the document rather than the enclosing
        /// Span, but WPF font properties set on a Span are inherited by its child Runs.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<IInline> ConvertBack(
            System.Windows.Documents.Inline inline, System.Windows.Documents.FlowDocument parent)
        {
            if (inline is System.Windows.Documents.Run run)
            {
                var textStyle = CalculateTextStyle(inline, parent);
                yield return new TextRun(run.Text, textStyle);
            }
            else if (inline is System.Windows.Documents.LineBreak)
            {
                yield return new LineBreak();
            }
            else if (inline is System.Windows.Documents.Span span)
            {
                foreach (var childInline in span.Inlines)
                {
                    var inlines = ConvertBack(childInline, parent);
                    foreach (var inl in inlines)
                    {
                        yield return inl;
                    }
                }
            }
            else
            {
                yield break;
            }
        }
        
        /// <summary>
        /// Only WPF Paragraph blocks are converted; other blocks return an empty Maybe and are
        /// dropped by ConvertFromFlowDocument. A paragraph with no convertible inlines becomes
        /// Paragraph.Empty and is kept.
        /// </summary>
        private static Maybe<Paragraph> ConvertBack(
            System.Windows.Documents.Block block, System.Windows.Documents.FlowDocument parent)
        {
            var inlineBuilder = ImmutableArray.CreateBuilder<IInline>();

            if (!(block is System.Windows.Documents.Paragraph paragraph))
            {
                return Maybe<Paragraph>.Empty;
            }

            foreach (var inline in paragraph.Inlines)
            {
                var childInlines = ConvertBack(inline, parent);
                foreach (var inl in childInlines)
                {
                    inlineBuilder.Add(inl);
                }
            }

            var inlines = inlineBuilder.ToImmutable();
            if (inlines.Length == 0)
            {
                return Paragraph.Empty;
            }

            return Paragraph.FromInlines(inlines);
        }

        private static System.Windows.Documents.Inline Convert(System.Windows.Documents.FlowDocument parent,
            IInline run)
        {
            // Each run kind is rendered to plain text inside a WPF Run, so only the rendered text
            // reaches the document, and dates use the current culture. Unknown run types throw
            // NotSupportedException.
            System.Windows.Documents.Inline ResolveType()
            {
                switch (run)
                {
                    case BooleanRun booleanRun:
                        return new System.Windows.Documents.Run(booleanRun.State.ToString());
                    case NumberRun numberRun:
                        return new System.Windows.Documents.Run(NumberTextRenderer.Render(numberRun.Number));
                    case DateTimeRun dateTimeRun:
                        return new System.Windows.Documents.Run(DateTimeInvariantTextRenderer.Render(dateTimeRun.DateTime, CultureInfo.CurrentCulture));
                    case TextRun textRun:
                        return new System.Windows.Documents.Run(textRun.Text);
                    case LineBreak _:
                        return new System.Windows.Documents.LineBreak();
                    default:
                        throw new System.NotSupportedException();
                }
            }

            var inline = ResolveType();
            // Style is applied after the inline is created, for every kind including LineBreak.
            ApplyStyle(parent, inline, run.TextStyle);
            return inline;
        }

        /// <summary>
        /// Only Paragraph blocks are supported; any other IBlock throws NotSupportedException.
        /// </summary>
        private static System.Windows.Documents.Paragraph Convert(System.Windows.Documents.FlowDocument parent, IBlock block)
        {
            if (block is Paragraph paragraph)
            {
                var doc = new System.Windows.Documents.Paragraph();

                foreach (var inline in paragraph.Inlines)
                {
                    doc.Inlines.Add(Convert(parent, inline));
                }

                return doc;
            }

            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Maps an element's solid brush color to a FontColor using the attached high-contrast
        /// flag. True gives the high-contrast color and false gives the brush color. An unset flag,
        /// or a missing or non-solid brush, gives null.
        /// </summary>
        private static FontColor? GetFontColorCore(System.Windows.FrameworkContentElement element,
            System.Windows.Media.Color? color)
        {
            var isHighContrast = FlowDocumentAttachedProperties.GetHighContrastProperty(element);
            FontColor? fontColor = null;

            if (color != null)
            {
                if (isHighContrast.HasValue && isHighContrast.Value == true)
                {
                    fontColor = FontColor.HighContrast();
                }
                else if (isHighContrast.HasValue && isHighContrast.Value == false)
                {
                    fontColor = FontColor.FromColor(color.Value.ToColor());
                }
            }

            return fontColor;
        }

        private static FontColor? GetFontColor(System.Windows.Documents.FlowDocument flowDocument)
        {
            var color = (flowDocument.Foreground as System.Windows.Media.SolidColorBrush)?.Color;
            return GetFontColorCore(flowDocument, color);
        }

        private static FontColor? GetFontColor(System.Windows.Documents.Inline inline)
        {
            var color = (inline.Foreground as System.Windows.Media.SolidColorBrush)?.Color;
            return GetFontColorCore(inline, color);
        }

        /// <summary>
        /// Joins the text of every run and parses the result as a number. Any inline that is not a
        /// TextRun, such as a LineBreak, fails at once. Parser exceptions are logged and treated as
        /// a failed parse.
        /// </summary>
        private static bool TryConvertToNumber(Paragraph paragraph, out Dratanor.Data.Infrastructure.Primitives.Number number)
        {
            var str = new StringBuilder();

            foreach (var inline in paragraph.Inlines)
            {
                if (!(inline is TextRun tr))
                {
                    number = default;
                    return false;
                }

                str.Append(tr.Text);
            }

            try
            {
                return NumberParser.TryParse(str.ToString(), out number);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                number = default;
                return false;
            }
        }

        /// <summary>
        /// Passed as the fallback argument to FontFamilyConverter.Convert in ApplyStyle.
        /// </summary>
        private static readonly System.Windows.Media.FontFamily s_fallbackFontFamily = new System.Windows.Media.FontFamily("Calibri");

        #region IValueConverter Implementation

        /// <summary>
        /// Values that are not FlowDocuments convert back to null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is System.Windows.Documents.FlowDocument flowDocument))
            {
                return null;
            }

            return ConvertFromFlowDocument(flowDocument);
        }

        /// <summary>
        /// Values that are not Text convert to null, and each call builds a new FlowDocument.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (!(value is Text textContent))
            {
                return null;
            }

            return ConvertToFlowDocument(textContent);
        }

        #endregion IValueConverter Implementation
    }

}
