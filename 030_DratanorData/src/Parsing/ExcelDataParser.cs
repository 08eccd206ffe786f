/*
 * Turns raw cell values from an Excel source into styled Text for the document model. ParseObject
 * is the entry point: it unwraps merge areas, maps known integer error codes to error strings,
 * sends strings to ParseString and doubles to ParseDouble, and wraps booleans. ParseDouble reads
 * the number format through the injected parser, and the first section of that format decides
 * whether the result is text, a date or a number. When an alignment map is given, each character's
 * baseline alignment decides which run it joins.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Logging;

namespace Dratanor.Data.Parsing;

public sealed class ExcelDataParser : IExcelDataParser
{
    private readonly IExcelNumberFormatParser _excelNumberFormatParser;

    public ExcelDataParser(IExcelNumberFormatParser excelNumberFormatParser)
    {
        _excelNumberFormatParser = excelNumberFormatParser;
    }

    /// <summary>
    /// Returns the style unchanged when no alignment is given or it is Normal, so only non-Normal
    /// alignments produce a changed style.
    /// </summary>
    private static TextStyle CreateTextStyle(TextStyle textStyle, ExcelBaselineAlignment? baselineAlignment)
    {
        if (baselineAlignment is null || baselineAlignment is ExcelBaselineAlignment.Normal) return textStyle;
        return textStyle.WithBaselineAlignment(baselineAlignment.Value.ToBaselineAlignment());
    }

    private static bool IsValidOADate(double value)
    {
        // Valid OADate range
        // Lower date bound  -657435.0 – January 1, 100
        // Upper date bound 2958466.0 – December 31, 9999
        return value < 2958466 && value > -657435;
    }

    /// <summary>
    /// Maps the listed integer codes to their Excel error strings. Any other value returns null, so
    /// the caller can treat the int as an ordinary value.
    /// </summary>
    private static Text? ParseAsError(int value, TextStyle textStyle)
    {
        return value switch
        {
            -2146826246 => Text.FromInline(new TextRun("#N/A", textStyle)),
            -2146826281 => Text.FromInline(new TextRun("#DIV/0!", textStyle)),
            -2146826259 => Text.FromInline(new TextRun("#NAME?", textStyle)),
            -2146826288 => Text.FromInline(new TextRun("#NULL!", textStyle)),
            -2146826252 => Text.FromInline(new TextRun("#NUM!", textStyle)),
            -2146826265 => Text.FromInline(new TextRun("#REF!", textStyle)),
            -2146826273 => Text.FromInline(new TextRun("#VALUE!", textStyle)),
            -2146826238 => Text.FromInline(new TextRun("#CALC!", textStyle)),
            -2146826243 => Text.FromInline(new TextRun("#SPILL!", textStyle)),
            -2146826245 => Text.FromInline(new TextRun("#GETTING_DATA", textStyle)),
            -2146826239 => Text.FromInline(new TextRun("#FIELD!", textStyle)),
            _ => null
        };
    }

    /// <summary>
    /// Replaces a merge area with the value it holds. Any other value passes through as is.
    /// </summary>
    private static object? ParseMergeArea(object? value)
    {
        return value is not ExcelMergeArea mergeArea ? value : mergeArea.Value;
    }

    /// <summary>
    /// Removes carriage returns and splits on line feeds. One line gives a single inline run and
    /// more lines give one paragraph per line, so "a\r\nb" yields paragraphs "a" and "b", and "a\n"
    /// yields "a" and an empty paragraph.
    /// </summary>
    private static Text ParseText(string text, TextStyle textStyle)
    {
        if (string.IsNullOrEmpty(text)) return Text.Empty;

        var chars = text.Replace("\r", "").Split('\n');
        if (chars.Length is 1) return Text.FromInline(new TextRun(chars[0], textStyle));

        return Text.FromBlocks(chars.Select(p => Paragraph.FromInline(new TextRun(p, textStyle))).ToImmutableArray<IBlock>());
    }

    private sealed record AlignedChar(char Char, ExcelBaselineAlignment? BaselineAlignment);

    /// <summary>
    /// Builds one paragraph from a line. Each chunk that ChunkBy forms on the alignment becomes a
    /// run with its own style, and an empty line still gets one empty run so the paragraph always
    /// has an inline.
    /// </summary>
    private static Paragraph ProcessChunk(IEnumerable<AlignedChar> chars, TextStyle textStyle)
    {
        var x = chars.ChunkBy(s => s.BaselineAlignment)
            .Select(x => (x.Key, String.Concat(x.Select(y => y.Char))))
            .Select(x => (CreateTextStyle(textStyle, x.Key), x.Item2))
            .Select(x => new TextRun(x.Item2, x.Item1))
            .Cast<IInline>().DefaultIfEmpty(new TextRun(string.Empty, textStyle))
            .ToArray();
        
        return Paragraph.FromInlines(x);
    }

    public Text ParseDate(DateTime value, TextStyle textStyle, string pattern)
    {
        var format = new DateTimeInvariantFormat(pattern);
        return Text.FromInline(new DateTimeRun(new DateTimeInvariant(value, format), textStyle));
    }
    
    /// <summary>
    /// Only the first section of the parsed format decides the output. A section type not handled
    /// below ends in NotSupportedException, which ParseObject catches before falling back to the
    /// default number format.
    /// </summary>
    public Text ParseDouble(double d, TextStyle textStyle, string pattern)
    {
        var parsedPattern = _excelNumberFormatParser.Parse(pattern);
        
        switch (parsedPattern.Sections[0])
        {
            case ExcelTextFormatSection _:
                return ParseText(d.ToString(CultureInfo.CurrentCulture), textStyle);
            // The guard is needed because FromOADate throws outside its range. Out-of-range values
            // fall through to the next case and are shown as plain text.
            case ExcelDateFormatSection _ when IsValidOADate(d):
            {
                var date = DateTime.FromOADate(d);
                return ParseDate(date, textStyle, pattern);
            }
            case ExcelDateFormatSection _:
                // We don't support showing dates as text, so just display as double
                return ParseText(d.ToString(CultureInfo.CurrentCulture), textStyle);
            case ExcelNumberFormatSection _:
            {
                // Separators and other localization details come from the current culture.
                var cultureInfoLocalizationInfo = NumberFormatLocalizationInfo.FromCulture(CultureInfo.CurrentCulture);
                ICompositeNumberFormat format =
                    ExcelNumberFormatConverter.CreateFromExcelFormat(parsedPattern, cultureInfoLocalizationInfo);
                return Text.FromInline(new NumberRun(new Number(d, format), textStyle));
            }
        }

        throw new NotSupportedException("Unknown section");
    }

    public Text ParseObject(object? value, string? numberFormat, TextStyle textStyle,
        IBaselineAlignmentCharacterMap? baselineCharacterMap)
    {
        value = ParseMergeArea(value);

        if (value is null) return Text.Empty;
        
        // An int that matches no error code falls through every later check, so it is logged as
        // unsupported and becomes empty text.
        if (value is int i)
        {
            var parsedError = ParseAsError(i, textStyle);
            
            if (parsedError is not null) return parsedError;
        }

        if (value is string x) return ParseString(x, baselineCharacterMap, textStyle);

        if (value is double d)
        {
            // The whole number takes the alignment that the map gives for character 0.
            textStyle = CreateTextStyle(textStyle, baselineCharacterMap?.GetBaselineAlignment(0));
            Text? text = null;

            if (numberFormat is not null)
            {
                try
                {
                    text = ParseDouble(d, textStyle, numberFormat);
                }
                catch (Exception exc)
                {
                    Logger.Log(exc);
                }
            }

            // Fallback if number format fail
            text ??= Text.FromInline(new NumberRun(new Number(d, CompositeNumberFormat.Default), textStyle));

            return text;
        }

        if (value is bool b)
        {
            return Text.FromInline(new BooleanRun(b, textStyle));
        }

        Logger.Log(new NotSupportedException($"The 'value' [{value} : {value.GetType()}] is currently not supported"));

        return Text.Empty;
    }

    public Text ParseString(string text, IBaselineAlignmentCharacterMap? baselineAlignmentCharacterMap,
        TextStyle textStyle)
    {
        if (string.IsNullOrEmpty(text)) return Text.Empty;
        
        // Without a map, the plain line splitting in ParseText is enough.
        if (baselineAlignmentCharacterMap is null) return ParseText(text, textStyle);

        _ = text.Length;

        text = text.Replace("\r", "");

        // Alignment indices are positions in the text after carriage returns are removed, and line
        // feeds are counted too, so in "ab\ncd" the character d is looked up at index 4. The split
        // on line feeds then gives one paragraph per line.
        return Text.FromBlocks(text
            .Select((x, i) => new AlignedChar(x, baselineAlignmentCharacterMap.GetBaselineAlignment(i)))
            .Split(x => x.Char == '\n').Memoize()
            .Select(x => ProcessChunk(x, textStyle)).ExceptNulls().ToImmutableArray<IBlock>());
    }
}
