/*
 * Measures text by laying it out with WPF FormattedText, built anew on each call from the font's
 * invariant family name, style, weight and size, with normal stretch, the current culture and
 * left-to-right flow. The span overloads copy the text to a string and forward to the string
 * versions. Measure reports the width and splits the line height at the baseline. MeasureText
 * returns the laid-out width and height, bounded by the available size only when wrapping, and can
 * trim with an ellipsis. No state is kept between calls.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using TextTrimming = Dratanor.Elements.Primitives.TextTrimming;
using TextWrapping = Dratanor.Elements.Primitives.TextWrapping;
using FlowDirection = System.Windows.FlowDirection;

namespace Dratanor.Elements.Text
{
    public class DefaultTextMeasurer : ITextMeasurer
    {
        public TextMeasureResult Measure(ReadOnlySpan<char> text, ImmutableFont font) => Measure(text.ToString(), font);

        public Library.Geometry.Size MeasureText(ReadOnlySpan<char> text, ImmutableFont font) => MeasureText(text.ToString(), font);

        public TextMeasureResult Measure(string text, ImmutableFont font)
        {
            if (font == null) { throw new ArgumentNullException(nameof(font)); }

            FormattedText ft = new FormattedText(text,
                                                 CultureInfo.CurrentCulture,
                                                 FlowDirection.LeftToRight,
                                                 new Typeface(new FontFamily(font.Typeface.FontFamily.InvariantName), font.Typeface.FontStyle, font.Typeface.FontWeight, FontStretches.Normal),
                                                 font.Size,
                                                 Brushes.White);

            // The part of the height below the baseline; for a Height of 20 and a Baseline of 16
            // this is 4, which leaves 16 above it.
            double belowBaseline = ft.Height - ft.Baseline;
            double aboveBaseline = ft.Height - belowBaseline;

            // The last argument subtracts both parts from the height again, so with those numbers
            // it is 20 - 16 - 4 = 0.
            return new TextMeasureResult(ft.Width, aboveBaseline, belowBaseline, ft.Height - aboveBaseline - belowBaseline);
        }

        public Library.Geometry.Size MeasureText(string text, ImmutableFont font)
        {
            // Measures with no size limit, no wrapping and no trimming, so the result is the
            // text's natural extent.
            var size = MeasureText(text, Library.Geometry.Size.Infinite, font, TextWrapping.NoWrap, TextTrimming.None);

            return new Library.Geometry.Size(size.Width, size.Height);
        }

        public Library.Geometry.Size MeasureText(string text, Library.Geometry.Size availableSize, ImmutableFont font, TextWrapping wrapping, TextTrimming textTrimming)
        {
            if (font == null) { throw new ArgumentNullException(nameof(font)); }

            // Null text gives a default Size instead of an exception, while a null font still
            // throws.
            if (text == null) { return default(Library.Geometry.Size); }

            FormattedText ft = new FormattedText(text,
                                                 CultureInfo.CurrentCulture,
                                                 FlowDirection.LeftToRight,
                                                 new Typeface(new FontFamily(font.Typeface.FontFamily.InvariantName), font.Typeface.FontStyle, font.Typeface.FontWeight, FontStretches.Normal),
                                                 font.Size,
                                                 Brushes.White);

            switch (textTrimming)
            {
                case TextTrimming.CharacterEllipsis:
                    ft.Trimming = System.Windows.TextTrimming.CharacterEllipsis;
                    break;

                case TextTrimming.None:
                    ft.Trimming = System.Windows.TextTrimming.None;
                    break;

                case TextTrimming.CharacterClipping:
                case TextTrimming.WordClipping:
                    // FormattedText can only trim with an ellipsis or not at all, so clipping
                    // is rejected rather than measured wrongly.
                    throw new ArgumentException($"{nameof(FormattedText)} does not support hiding as a {nameof(TextTrimming)}.");

                // Any other value leaves the trimming that FormattedText already has.
                default:
                    break;
            }

            // The available size bounds the layout only when wrapping; with NoWrap it is ignored.
            if (wrapping == TextWrapping.Wrap)
            {
                // An infinite dimension means no limit, so the matching maximum is left unset.
                if (!double.IsInfinity(availableSize.Width))
                {
                    ft.MaxTextWidth = availableSize.Width;
                }

                if (!double.IsInfinity(availableSize.Height))
                {
                    ft.MaxTextHeight = availableSize.Height;
                }
            }

            return new Library.Geometry.Size(ft.Width, ft.Height);
        }
    }
}
