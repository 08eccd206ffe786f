/*
 * Measures text against a font. Span and string overloads return either a full result or just a
 * size, and one overload also takes an available size, a wrapping mode and a trimming mode.
 */
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;
using System;

namespace Dratanor.Elements.Text
{
    public interface ITextMeasurer
    {
        TextMeasureResult Measure(ReadOnlySpan<char> text, ImmutableFont font);
        TextMeasureResult Measure(string text, ImmutableFont font);

        Size MeasureText(ReadOnlySpan<char> text, ImmutableFont font);
        Size MeasureText(string text, ImmutableFont font);
        Size MeasureText(string text, Size availableSize, ImmutableFont font, Primitives.TextWrapping wrapping, Primitives.TextTrimming textTrimming);
    }
}
