/*
 * Adjusts a number format inherited from the chained property, overriding only the settings that
 * were given: the separators, decimal count, negative and zero display, prefix, postfix and
 * magnitude. ResolveValue blends the chained format only when it is a ProxyNumberFormat wrapping a
 * CompositeNumberFormat, and returns any other format unchanged. BlendFormat applies the overrides
 * in a fixed order; each step returns a new immutable format. Most steps go through
 * TransformSections, so the positive, negative and optional zero sections are treated alike. The
 * result always carries the origin given at construction.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values;

using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;

public sealed class BlendedNumberFormatValue : ISyntaxPropertyValue<INumberFormat>
{
    /// <summary>
    /// Each override is optional, and null leaves that aspect of the chained format as it is.
    /// </summary>
    private readonly Int32? _decimalCount;
    private readonly String _decimalSymbol;
    private readonly Int32? _magnitude;
    private readonly NegativeDisplayMode? _negativeDisplay;
    private readonly PropertyOrigin _origin;
    private readonly String _postfix;
    private readonly String _prefix;
    private readonly String _thousandSeparator;
    private readonly ZeroDisplayMode? _zeroDisplay;

    public BlendedNumberFormatValue(
        PropertyOrigin origin,
        String thousandSeparator = null,
        String decimalSymbol = null,
        Int32? decimalCount = null,
        Int32? magnitude = null,
        String prefix = null,
        String postfix = null,
        NegativeDisplayMode? negativeDisplay = null,
        ZeroDisplayMode? zeroDisplay = null)
    {
        _thousandSeparator = thousandSeparator;
        _decimalSymbol = decimalSymbol;
        _decimalCount = decimalCount;
        _magnitude = magnitude;
        _prefix = prefix;
        _postfix = postfix;
        _origin = origin;
        _negativeDisplay = negativeDisplay;
        _zeroDisplay = zeroDisplay;
    }

    /// <summary>
    /// Rewrites how each section shows the sign for the chosen mode. Positive and zero sections
    /// either gain or lose invisible bracket text around the value. The negative section has sign
    /// characters that do not suit the mode removed, and gets visible ones added.
    /// </summary>
    private CompositeNumberFormat DictateNegativeDisplayMode(
        CompositeNumberFormat sourceFormat,
        NegativeDisplayMode mode)
    {
        // Parentheses puts invisible brackets around the value, and every other mode removes them.
        NumberFormatSection TransformPositive(NumberFormatSection section, NegativeDisplayMode d)
            => d == NegativeDisplayMode.Parentheses
                            ? AppendToPositive(section)
                            : CleanPositive(section);

        // Only invisible text segments that are exactly "(" or ")" are removed, and visible text
        // is untouched. The index steps back after each removal, so the segment that slides into
        // that slot is checked as well.
        NumberFormatSection CleanPositive(NumberFormatSection section)
        {
            var segments = section.Segments;

            for (var i = 0; i < segments.Length; i++)
            {
                if (segments[i] is NumberFormatTextSegment t && !t.IsVisible)
                {
                    if (t.Text == "(" || t.Text == ")")
                    {
                        segments = segments.RemoveAt(i);
                        i--;
                    }
                }
            }

            return section.WithSegments(segments);
        }

        // If an invisible "(" comes before the first value segment, the section is returned as is,
        // so blending twice adds no second pair. Otherwise the first value or general segment is
        // wrapped. Inserting "(" at i pushes the value to i+1, so ")" goes in at i+2; for example,
        // [value] becomes [(, value, )]. A section with no value segment is left unchanged.
        NumberFormatSection AppendToPositive(NumberFormatSection section)
        {
            var segments = section.Segments;

            for (int i = 0; i < segments.Length; i++)
            {
                var segment = segments[i];
                if (segment is NumberFormatTextSegment t && !t.IsVisible && t.Text == "(")
                {
                    return section;
                }

                if ((segment is NumberFormatValueSegment || segment is NumberFormatGeneralSegment))
                {
                    segments = segments.Insert(i, new NumberFormatTextSegment("(", false));
                    segments = segments.Insert(i + 2, new NumberFormatTextSegment(")", false));
                    return section.WithSegments(segments);
                }
            }

            return section;
        }

        // Filters sign characters out of every text segment. Unless visible text already holds the
        // mode's sign, it also adds the mode's visible prefix and postfix around value or general
        // segments.
        NumberFormatSection TransformNegative(NumberFormatSection section, NegativeDisplayMode d)
        {
            // MinusSign strips brackets and Parentheses strips '-'. Any other mode strips all
            // three and, because both texts below are empty, adds nothing.
            var toRemove = d switch
            {
                NegativeDisplayMode.MinusSign => new Char[] { '(', ')' },
                NegativeDisplayMode.Parentheses => new Char[] { '-' },
                _ => new Char[] { '-', '(', ')' },
            };

            // This is the text whose presence in visible text means the sign is already shown. It
            // is null for other modes, so for them it is never detected.
            var minusText = d switch
            {
                NegativeDisplayMode.MinusSign => "-",
                NegativeDisplayMode.Parentheses => "(",
                _ => null,
            };

            var prefixText = d switch
            {
                NegativeDisplayMode.MinusSign => "-",
                NegativeDisplayMode.Parentheses => "(",
                _ => String.Empty,
            };

            var postfixText = d == NegativeDisplayMode.Parentheses ? ")" : String.Empty;

            var minusInserted = false;
            var segments = section.Segments;
            for (int i = 0; i < segments.Length; i++)
            {
                var segment = segments[i];
                if (segment is NumberFormatTextSegment t)
                {
                    // The check runs before filtering, and once it is set, every later value
                    // segment gets no added prefix or postfix. For example, with MinusSign a
                    // visible "-" in front of the value keeps its '-', because only brackets are
                    // filtered, and nothing more is added.
                    minusInserted |= minusText != null && t.IsVisible && t.Text.Contains(minusText);

                    // A true result means characters were removed. A null replacement means
                    // nothing was left, so the segment is dropped and the index steps back.
                    if (Filter(t, toRemove, out var updated))
                    {
                        if (updated == null)
                        {
                            segments = segments.RemoveAt(i);
                            i--;
                        }
                        else
                        {
                            segments = segments.SetItem(i, updated);
                        }
                    }
                }
                else if (!minusInserted
                    && (segment is NumberFormatValueSegment || segment is NumberFormatGeneralSegment))
                {
                    // The prefix is appended to a visible text segment directly before the value;
                    // for example, visible "$" with MinusSign becomes "$-". Otherwise a new
                    // segment is inserted, and i moves forward so it still points at the value.
                    if (!String.IsNullOrEmpty(prefixText))
                    {
                        if (i > 0 && segments[i - 1] is NumberFormatTextSegment prev && prev.IsVisible)
                        {
                            var text = prev.Text + prefixText;
                            segments = segments.SetItem(i - 1, new NumberFormatTextSegment(text, true));
                        }
                        else
                        {
                            segments = segments.Insert(i, new NumberFormatTextSegment(prefixText, true));
                            i++;
                        }
                    }

                    // For Parentheses, ")" is put in front of a visible text segment right after
                    // the value. Otherwise it is inserted as a new segment after the value, and i
                    // moves onto it so the loop steps past it. In the merged case, continue lets
                    // the next iteration visit the merged segment and filter it like any other
                    // text.
                    if (!String.IsNullOrEmpty(postfixText))
                    {
                        if (i + 1 < segments.Length)
                        {
                            if (segments[i + 1] is NumberFormatTextSegment next && next.IsVisible)
                            {
                                var text = postfixText + next.Text;
                                segments = segments.SetItem(i + 1, new NumberFormatTextSegment(text, true));
                                continue;
                            }
                        }

                        segments = segments.Insert(i + 1, new NumberFormatTextSegment(postfixText, true));
                        i++;
                    }
                }
            }

            return section.WithSegments(segments);
        }

        var positiveFormat = TransformPositive(sourceFormat.PositiveFormat, mode);
        var negativeFormat = TransformNegative(sourceFormat.NegativeFormat, mode);

        // The zero section is optional. When present it gets the positive treatment, and when
        // absent the shorter constructor keeps it absent.
        if (sourceFormat.ZeroFormat != null)
        {
            var zeroFormat = TransformPositive(sourceFormat.ZeroFormat, mode);
            return new CompositeNumberFormat(positiveFormat, negativeFormat, zeroFormat, sourceFormat.LocalizationInfo);
        }

        return new CompositeNumberFormat(positiveFormat, negativeFormat, sourceFormat.LocalizationInfo);
    }

    /// <summary>
    /// Replaces the zero section outright with one value segment: a zero placeholder for Zero,
    /// visible "-" text for Dash, or empty visible text for Empty. The new section has scale 0 and
    /// grouping off. Any other mode leaves the format untouched.
    /// </summary>
    private CompositeNumberFormat DictateZeroDisplayMode(
        CompositeNumberFormat excelFormat,
        ZeroDisplayMode value)
        => value switch
        {
            ZeroDisplayMode.Zero => excelFormat.WithZeroFormat(
                new NumberFormatSection(
                    ImmutableArray.Create<INumberFormatSegment>(
                        new NumberFormatValueSegment(
                            ImmutableArray.Create<IValueMaskPlaceholder>(
                                NumberPlaceholder.Zero))),
                    0,
                    false)),

            ZeroDisplayMode.Dash => excelFormat.WithZeroFormat(
                new NumberFormatSection(
                    ImmutableArray.Create<INumberFormatSegment>(
                        new NumberFormatValueSegment(
                            ImmutableArray.Create<IValueMaskPlaceholder>(
                                new TextPlaceholder("-", true)))),
                    0,
                    false)),

            ZeroDisplayMode.Empty => excelFormat.WithZeroFormat(
                new NumberFormatSection(
                    ImmutableArray.Create<INumberFormatSegment>(
                        new NumberFormatValueSegment(
                            ImmutableArray.Create<IValueMaskPlaceholder>(
                                new TextPlaceholder("", true)))),
                    0,
                    false)),

            _ => excelFormat,
        };

    /// <summary>
    /// With a postfix, text after the last value or general segment is removed from the end. A
    /// trailing text segment containing ")" is instead cut just after its last ")", and the removal
    /// stops there. The postfix is then appended to a visible last text segment, or added as a new
    /// one; for example, [value, " USD"] with " kg" gives [value, " kg"], and visible [value, ")x"]
    /// gives [value, ") kg"]. The magnitude then sets the section's scale, keeping the grouping
    /// flag.
    /// </summary>
    private NumberFormatSection InjectPostfixAndDictateMagnitude(
        NumberFormatSection section,
        Maybe<String> postfix,
        Int32? scale)
    {
        var currentScale = section.Scale;
        var segments = section.Segments;
        if (postfix.HasValue)
        {
            // Trailing text after the value is dropped, except the ")" of text holding one, so the
            // suffix replaces the old suffix and a closing bracket is kept.
            while (segments.Length > 0)
            {
                var segment = segments[segments.Length - 1];
                if (segment is NumberFormatValueSegment || segment is NumberFormatGeneralSegment)
                {
                    break;
                }

                if (segment is NumberFormatTextSegment text && text.Text.Contains(")"))
                {
                    var kept = text.Text.Substring(0, text.Text.LastIndexOf(')') + 1);
                    segments = segments.SetItem(segments.Length - 1, new NumberFormatTextSegment(kept, text.IsVisible));
                    break;
                }

                segments = segments.RemoveAt(segments.Length - 1);
            }

            if (segments.Length > 0 && segments[segments.Length - 1] is NumberFormatTextSegment t && t.IsVisible)
            {
                var newSegment = new NumberFormatTextSegment(t.Text + postfix.Value, true);
                segments = segments.SetItem(segments.Length - 1, newSegment);
            }
            else
            {
                segments = segments.Insert(segments.Length, new NumberFormatTextSegment(postfix.Value, true));
            }
        }

        if (scale.HasValue)
        {
            // Without a postfix, scale 2 is paired with a percent segment. Any percent segment is
            // removed when the old scale was 2, and one is appended when the new scale is 2. For
            // example, a scale-2 section [value, %] given magnitude 0 becomes [value] with scale
            // 0. With a postfix, the segments are left as they are and only the scale changes.
            if (!postfix.HasValue)
            {
                if (currentScale == 2)
                {
                    // The loop runs backwards so a removal does not shift segments that have not
                    // been checked yet.
                    for (int i = segments.Length - 1; i >= 0; i--)
                    {
                        if (segments[i] is NumberFormatPercentSegment)
                        {
                            segments = segments.RemoveAt(i);
                        }
                    }
                }

                if (scale.Value == 2)
                {
                    segments = segments.Add(new NumberFormatPercentSegment());
                }

            }

            currentScale = scale.Value;
        }

        return new NumberFormatSection(
            segments,
            currentScale,
            section.UseThousandSeperator);
    }

    /// <summary>
    /// In the text before the first value segment, only the '(' and '-' characters are kept, so an
    /// old prefix is dropped while the sign stays; a visible " - " is left whole. The prefix then
    /// goes in front of a visible first text segment, or as a new first segment. For example,
    /// visible "$(" with prefix "€" becomes "€(". An invisible "(" is left as is and gets the
    /// prefix as a separate segment before it.
    /// </summary>
    private NumberFormatSection InjectPrefix(NumberFormatSection section, String prefix)
    {
        var prefixed = new Char[] { '(', '-' };
        var segments = section.Segments;

        for (int i = 0; i < segments.Length; i++)
        {
            var segment = segments[i];
            if (segment is NumberFormatValueSegment || segment is NumberFormatGeneralSegment)
            {
                break;
            }

            if (segment is NumberFormatTextSegment t && FilterKeeping(t, prefixed, out var updated))
            {
                if (updated == null)
                {
                    segments = segments.RemoveAt(i);
                    i--;
                }
                else
                {
                    segments = segments.SetItem(i, updated);
                }
            }
        }

        if (segments.Length > 0 && segments[0] is NumberFormatTextSegment t2 && t2.IsVisible)
        {
            var newSegment = new NumberFormatTextSegment(prefix + t2.Text, true);
            segments = segments.SetItem(0, newSegment);
        }
        else
        {
            segments = segments.Insert(0, new NumberFormatTextSegment(prefix, true));
        }

        return section.WithSegments(segments);
    }

    private INumberFormat ResolveValueCore(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var numberFormat = chainedProperty.ResolveValue(ambientContext, calculations);

        // Only a composite format inside a proxy can be blended. Any other format, null included,
        // is returned unchanged, so the overrides have no effect on it.
        if (numberFormat is ProxyNumberFormat proxyNumberFormat
            && proxyNumberFormat.NumberFormat is CompositeNumberFormat compositeNumberFormat)
        {
            compositeNumberFormat = this.BlendFormat(compositeNumberFormat);
            return new ProxyNumberFormat(compositeNumberFormat);
        }

        return numberFormat;
    }

    private CompositeNumberFormat TransformSections(
        CompositeNumberFormat compositeFormat,
        Func<NumberFormatSection, NumberFormatSection> transformer)
    {
        var positiveFormat = transformer(compositeFormat.PositiveFormat);
        var negativeFormat = transformer(compositeFormat.NegativeFormat);

        if (compositeFormat.ZeroFormat != null)
        {
            var zeroFormat = transformer(compositeFormat.ZeroFormat);
            return new CompositeNumberFormat(positiveFormat, negativeFormat, zeroFormat, compositeFormat.LocalizationInfo);
        }

        return new CompositeNumberFormat(positiveFormat, negativeFormat, compositeFormat.LocalizationInfo);
    }

    /// <summary>
    /// The order of steps matters. Negative display runs before the prefix, so InjectPrefix keeps
    /// the "-" or "(" it added. Zero display replaces the zero section before the prefix and
    /// postfix steps, so a Dash or Empty zero section still gets the prefix and postfix.
    /// </summary>
    public CompositeNumberFormat BlendFormat(CompositeNumberFormat excelFormat)
    {
        if (_decimalSymbol != null)
        {
            excelFormat = excelFormat.WithLocalizationInfo(
                excelFormat.LocalizationInfo.WithDecimalSeparator(_decimalSymbol));
        }

        if (_thousandSeparator != null)
        {
            // An empty separator turns grouping off in every section and leaves the group
            // separator in the localization info as it is. Any other text turns grouping on and
            // also becomes the group separator.
            if (String.IsNullOrEmpty(_thousandSeparator))
            {
                excelFormat = TransformSections(
                    excelFormat,
                    s => s.WithUseThousandSeperator(false));
            }
            else
            {
                excelFormat = TransformSections(
                    excelFormat,
                    s => s.WithUseThousandSeperator(true));

                excelFormat = excelFormat.WithLocalizationInfo(
                    excelFormat.LocalizationInfo.WithGroupSeparator(_thousandSeparator));
            }
        }

        if (_decimalCount.HasValue)
        {
            // The decimal count is applied to every section through the section's own
            // DictateDecimalCount.
            excelFormat = TransformSections(
                excelFormat,
                s => s.DictateDecimalCount(_decimalCount.Value));
        }

        if (_negativeDisplay.HasValue)
        {
            excelFormat = this.DictateNegativeDisplayMode(
                excelFormat,
                _negativeDisplay.Value);
        }

        if (_zeroDisplay.HasValue)
        {
            excelFormat = this.DictateZeroDisplayMode(
                excelFormat,
                _zeroDisplay.Value);
        }

        if (_prefix != null)
        {
            excelFormat = TransformSections(
                excelFormat,
                s => this.InjectPrefix(s, _prefix));
        }

        // This step runs when either field is set, so a magnitude alone still passes through the
        // postfix logic with the postfix field as it is.
        if (_postfix != null || _magnitude != null)
        {
            excelFormat = TransformSections(
                excelFormat,
                s => this.InjectPostfixAndDictateMagnitude(s, _postfix, _magnitude));
        }

        return excelFormat;
    }

    /// <summary>
    /// The origin is the one given at construction, even when the chained format passes through
    /// unblended.
    /// </summary>
    public ITraceableValue<INumberFormat> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
        => new TraceableValue<INumberFormat>(
            this.ResolveValueCore(ambientContext, chainedProperty, properties, calculations),
            _origin);

    /// <summary>
    /// Removes the given characters and returns whether any were found. The updated segment is a
    /// new visible one holding the rest, or null when nothing was removed or nothing is left, so
    /// callers read it only after a true result. For example, "-$" with '-' removed gives visible
    /// "$" and true, while "-" alone gives null and true.
    /// </summary>
    internal static Boolean Filter(
        NumberFormatTextSegment source,
        Char[] toRemove,
        out NumberFormatTextSegment updated)
    {
        var isFaulty = false;

        var stringBuilder = new System.Text.StringBuilder();

        var text = source.Text.AsSpan();
        for (int i = 0; i < text.Length; i++)
        {
            if (toRemove.Contains(text[i]))
            {
                isFaulty = true;
            }
            else
            {
                stringBuilder.Append(text[i]);
            }
        }

        updated = isFaulty && stringBuilder.Length > 0
            ? new NumberFormatTextSegment(stringBuilder.ToString(), true)
            : null;

        return isFaulty;
    }

    /// <summary>
    /// Works as the inverse of Filter: it keeps only the given characters and returns true when any
    /// other character was dropped. A visible " - " is exempt and reported as unchanged. For
    /// example, "USD (" keeping '(' and '-' gives visible "(" and true, while "USD" gives null and
    /// true, which callers treat as removal.
    /// </summary>
    internal static Boolean FilterKeeping(
        NumberFormatTextSegment source,
        Char[] toKeep,
        out NumberFormatTextSegment updated)
    {
        if (source.IsVisible && source.Text == " - ")
        {
            updated = null;
            return false;
        }

        var isFaulty = false;

        var stringBuilder = new System.Text.StringBuilder();

        var text = source.Text.AsSpan();
        for (int i = 0; i < text.Length; i++)
        {
            if (toKeep.Contains(text[i]))
            {
                stringBuilder.Append(text[i]);
            }
            else
            {
                isFaulty = true;
            }
        }

        updated = isFaulty && stringBuilder.Length > 0
            ? new NumberFormatTextSegment(stringBuilder.ToString(), true)
            : null;

        return isFaulty;
    }
}
