/*
 * Turns a grid of interchange cell values, with optional parallel number-format and formula grids,
 * into a RawData of ContentCell. ConvertToRawData walks each row, pairs every value with the
 * format and formula at the same position, and hands them to Convert, which picks a text
 * representation by cell kind. Numbers render only when an Excel-style format string maps to a
 * number format, and strings go through a shared inline parser. The filled builder then receives
 * column and row definitions from the supplied mapping strategy.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.Text;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Data.Primitives;
using Dratanor.Foundation;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

public sealed class ContentModelInterchangeConverter
{
    /// <summary>
    /// Created once and shared by every conversion; StringParsing uses it with the invariant
    /// culture.
    /// </summary>
    private static readonly StringToInlineParser s_stringToInlineParser = StringToInlineParser.CreateDefault();

    public static RawData<ContentCell> ConvertToRawData(DenseCells denseCells, int startColumn, int startRow, Dratanor.Data.Readers.Excel.IDataKeyMappingStrategy mappingStrategy)
    {
        // Rows may be ragged, so the grid width is the longest row; Values must hold at least one
        // row, since Max throws on an empty sequence.
        var rowCount  = denseCells.Values.Count;
        var columnCount =  denseCells.Values.Max(x => x.Count);

        // Every column and row is flagged as a header and named by position, C1..Cn and R1..Rn;
        // the spans are inclusive, so startColumn 3 with 4 columns covers 3 to 6.
        RawData<ContentCell> BuildRawData(int startColumn, int columnCount, int startRow, int rowCount, RawData<ContentCell>.Builder builder,Dratanor.Data.Readers.Excel.IDataKeyMappingStrategy mappingStrategy )
        {
            var columnIsHeader = ImmutableArray.ToImmutableArray(Enumerable.Range(0,columnCount).Select(index => true) );
            var rowIsHeader =ImmutableArray.ToImmutableArray(Enumerable.Range(0,rowCount).Select(index  => true));
            var originalColumnHeaders  = ImmutableArray.ToImmutableArray(Enumerable.Range(0, columnCount).Select(index => $"C{index+1}"));
            var originalRowHeaders = ImmutableArray.ToImmutableArray(Enumerable.Range(0, rowCount).Select(index => $"R{index+1}"));
            var columnDefinitions = mappingStrategy.CreateColumnDefinitions(new ConstrainedColumnSpan(startColumn,startColumn+ columnCount - 1 ), columnIsHeader, originalColumnHeaders);
            var rowDefinitions = mappingStrategy.CreateRowDefinitions(new ConstrainedRowSpan(startRow, startRow+ rowCount - 1 ), rowIsHeader, originalRowHeaders);
            return builder.ToImmutable(columnDefinitions, rowDefinitions);
        }

        // Sized to the widest row; shorter rows leave their trailing positions unassigned in the
        // loop below.
        var builder = RawData<ContentCell>.CreateBuilder(columnCount, rowCount);
        for (int y = 0; y < rowCount; y++)
        {
            var row = denseCells.Values[y];
            // When NumberFormats is null, comparing y with the null Count is false, so a missing
            // grid and a grid with fewer rows than Values both give null instead of throwing.
            var rowFormats = y < denseCells.NumberFormats?.Count ? denseCells.NumberFormats[y] : null;
            var rowFormulas = y < denseCells.Formulas?.Count ? denseCells.Formulas[y] : null;

            for (int x = 0; x < row.Count; x++)
            {
                var cell = row[x];
                // Format and formula rows may also be shorter than the value row; positions past
                // their end get null.
                var format = x < rowFormats?.Count ? rowFormats[x] : null;
                var formula = x < rowFormulas?.Count ? rowFormulas[x] : null;

                builder[x, y] = Convert(cell, format, formula);
            }
        }
        return BuildRawData(startColumn, columnCount, startRow, rowCount, builder, mappingStrategy);
    }

    /// <summary>
    /// Captured once when the type initializes, so later changes to the current culture do not
    /// affect number formatting.
    /// </summary>
    private static NumberFormatLocalizationInfo s_currentCulture = NumberFormatLocalizationInfo.FromCulture(CultureInfo.CurrentCulture);
    private static readonly ExcelNumberFormatParser s_excelNumberFormatParser = new ExcelNumberFormatParser();

    private static ContentCell Convert(CellValue value, string? format, string? formula)
    {
        // Non-empty strings starting with = or an apostrophe keep their raw text in the
        // constructor slot that otherwise receives the formula, with empty display text; the
        // passed formula is not used for them.
        if (value.Kind == CellKind.String)
        {
            var stringValue = value.GetString();
            if (!string.IsNullOrEmpty(stringValue))
            {
                if (stringValue.StartsWith('=') || stringValue.StartsWith('\''))
                {
                    return new ContentCell(Dratanor.Data.Infrastructure.Text.Empty, InteriorStyle.Empty, stringValue);
                }
            }
        }

        Dratanor.Data.Infrastructure.Text StringParsing(string text, TextStyle textStyle)
        {
            // Parsed with the invariant culture, regardless of s_currentCulture; a failed parse
            // yields empty text.
            if (s_stringToInlineParser.TryParse(text, CultureInfo.InvariantCulture, textStyle, out var inline))
            {
                return Dratanor.Data.Infrastructure.Text.FromInline(inline);
            }
            // Failed to parse it as an inline, thus assign Text.Empty.
            return Dratanor.Data.Infrastructure.Text.Empty;
        }

        Dratanor.Data.Infrastructure.Text text;
        if (value.Kind == CellKind.Int64)
        {
            text = FormatInt(value, format, TextStyle.Empty);
        }
        else if (value.Kind == CellKind.Double)
        {
            text = FormatDouble(value, format, TextStyle.Empty);
        }
        else if (value.Kind == CellKind.Boolean)
        {
            text = Dratanor.Data.Infrastructure.Text.FromInline(new BooleanRun(value.GetBoolean(), TextStyle.Empty));
        }
        else if (value.Kind == CellKind.String)
        {
            text = StringParsing(value.GetString(), TextStyle.Empty);
        }
        else if (value.Kind == CellKind.Empty)
        {
            text = Dratanor.Data.Infrastructure.Text.Empty;
        }
        else
        {
            // Any CellKind not handled above is rejected instead of becoming empty text.
            throw new ArgumentOutOfRangeException(nameof(value), "Value has unknown CellKind");
        }

        return new ContentCell(text, InteriorStyle.Empty, formula);
    }

    internal static Dratanor.Data.Infrastructure.Text FormatInt(CellValue value, string? format, TextStyle textStyle)
    {
        // A null or empty format, or one the converter does not map, yields empty text, so an
        // integer without a usable format shows no value.
        var parsedNumberFormat = string.IsNullOrEmpty(format) ? null : ExcelNumberFormatConverter.CreateFromExcelFormat(s_excelNumberFormatParser.Parse(format), s_currentCulture);
        if (parsedNumberFormat == null)
        {
            return Dratanor.Data.Infrastructure.Text.Empty;
        }
        var intValue = value.GetInt64();
        return Dratanor.Data.Infrastructure.Text.FromInline(new NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(intValue, parsedNumberFormat), textStyle));
    }

    internal static Dratanor.Data.Infrastructure.Text FormatDouble(CellValue value, string? format, TextStyle textStyle)
    {
        // Only null returns early here; an empty string is still handed to the parser, unlike in
        // FormatInt.
        if (format == null)
        {
            return Dratanor.Data.Infrastructure.Text.Empty;
        }
        var parsedNumberFormat = ExcelNumberFormatConverter.CreateFromExcelFormat(s_excelNumberFormatParser.Parse(format), s_currentCulture);

        if (parsedNumberFormat == null)
        {
            return Dratanor.Data.Infrastructure.Text.Empty;
        }
        var doubleValue = value.GetDouble();
        return Dratanor.Data.Infrastructure.Text.FromInline(new NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(doubleValue, parsedNumberFormat), textStyle));
    }

}
