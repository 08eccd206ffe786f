/*
 * Converts between Excel addresses and numeric positions and sizes. Column letters and numbers map
 * both ways in bijective base 26, and R1C1 names are plain decimal numbers. A sheet-qualified
 * reference such as Sheet1!A1:B2 is first split into sheet and range. The range is then parsed
 * into a Range of column and row spans, where a whole-column or whole-row reference leaves the
 * other span full. Column widths and row heights become DimensionSize values, with fixed defaults
 * filling any absent value.
 */
namespace Dratanor.Data.Helpers;
using Dratanor.Data.Exceptions;
using Dratanor.Data.Extensions;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;

#pragma warning disable SS102
using Dratanor.Library.Extensions;
using Dratanor.Library.Helpers.Exceptions;
using Dratanor.SpreadsheetML;
using Workbook = Dratanor.Data.Primitives.Workbook;
#pragma warning restore SS102

using System.Collections.Immutable;
using System.Globalization;
using System.Text.RegularExpressions;

public static class ExcelHelper
{
    /// <summary>
    /// Width in character units, used by GetColumnWidths for a null width.
    /// </summary>
    private static readonly double s_defaultColumnWidthInCharacters = 8.43;
    /// <summary>
    /// Point width used for clipboard tables when neither the column entry nor the table gives a
    /// width.
    /// </summary>
    private static readonly double s_defaultColumnWidthInPoints = 48;
    /// <summary>
    /// Row height in points, used by both row-height methods when no value is given.
    /// </summary>
    private static readonly double s_defaultRowHeight = 15;

    public static string GetA1StyleColumnName(int columnNumber)
    {
        if (columnNumber < 1)
        {
            throw new ArgumentOutOfRangeException(
                "columnNumber",
                $"The column number must be greater than or equal to 1, but was: {columnNumber}");
        }

        int rank = columnNumber;
        var columnName = string.Empty;
        while (rank > 0)
        {
            // Subtracting one before the modulo makes 26 give Z instead of a carry. For 28,
            // remainder 1 gives B and rank becomes 27/26 = 1. Then remainder 0 gives A and rank
            // becomes 0, so the result is AB.
            int remainder = (rank - 1) % 26;
            // 65 is the code of A, so remainders 0 to 25 give A to Z.
            char character = Convert.ToChar(65 + remainder);
            columnName = character + columnName;
            rank = (rank - remainder) / 26;
        }

        return columnName;
    }

    /// <summary>
    /// A1 rows are the same decimal numbers as R1C1 rows, so this delegates, including the check
    /// for numbers below 1.
    /// </summary>
    public static string GetA1StyleRowName(int rowNumber)
    {
        return GetR1C1StyleRowName(rowNumber);
    }

    /// <summary>
    /// Reads the letters as a bijective base-26 number with the rightmost letter weighted 1, so AB
    /// gives 1·26 + 2 = 28. Letters are upper-cased first, and an empty string gives 0.
    /// </summary>
    public static int GetColumnIndex(string column)
    {
        int columnIndex = 0;
        string upperCasedColumn = column.ToUpper();
        for (int j = upperCasedColumn.Length - 1; j >= 0; j--)
        {
            // Subtracting 64 maps A to 1 through Z to 26.
            int digit = upperCasedColumn[j] - 64;
            columnIndex += digit * (int)Math.Pow(26, upperCasedColumn.Length - (j + 1));
        }

        return columnIndex;
    }

    /// <summary>
    /// Styles other than R1C1 and A1 throw NotSupportedException. GetRowName does the same for
    /// rows.
    /// </summary>
    public static string GetColumnName(int columnNumber, XlReferenceStyle referenceStyle)
    {
        return referenceStyle switch
        {
            XlReferenceStyle.R1C1 => GetR1C1StyleColumnName(columnNumber),
            XlReferenceStyle.A1 => GetA1StyleColumnName(columnNumber),
            _ => throw new NotSupportedException($"The reference style is not supported: {referenceStyle}")
        };
    }

    /// <summary>
    /// Yields one width for each column from 1 to columnCount. Each width comes from the table
    /// column entry with that index, else the table default, else 48 points. Columns missing from
    /// table.Columns still get a width.
    /// </summary>
    public static ImmutableArray<DimensionSize> GetColumnWidthsFromClipboard(
        int columnCount,
        ITable table)
        => [.. Enumerable
            .Range(1, columnCount)
            .Select(index => new DimensionSize(
                table.Columns
                    .FirstOrDefault(c => c.Index == (ulong)index)
                    ?.Width ?? table.DefaultColumnWidth ?? s_defaultColumnWidthInPoints,
                MeasurementUnit.Point))];

    /// <summary>
    /// Gives one size per input in character units, with null entries set to 8.43.
    /// </summary>
    public static ImmutableArray<DimensionSize> GetColumnWidths(
        IEnumerable<double?> columnWidths)
        => [.. columnWidths
            .Select(x => new DimensionSize(
                x ?? s_defaultColumnWidthInCharacters,
                MeasurementUnit.Character))];

    /// <summary>
    /// Increments the name like a letter counter: trailing Zs become A and the letter before them
    /// goes up by one, so AZ gives BA and ZZ gives AAA. Only upper-case Z is treated as the last
    /// letter.
    /// </summary>
    public static string GetNextColumnName(string column)
    {
        int letterIndex = column.Length;
        int firstLetterThatIsNotZ = letterIndex;
        while (firstLetterThatIsNotZ > 0 && column[firstLetterThatIsNotZ - 1] == 'Z')
        {
            firstLetterThatIsNotZ--;
        }

        // All letters in a column are "Z", and the next column has one more letter,
        // so the next column name will be all "A" with one more letter than the current column
        if (firstLetterThatIsNotZ == 0)
        {
            return new string('A', letterIndex + 1);
        }

        var nextColumn = new char[letterIndex];

        // Sets each position after the last non-Z letter to A. When the loop ends, letterIndex
        // points at that non-Z letter.
        while (letterIndex-- > firstLetterThatIsNotZ)
        {
            nextColumn[letterIndex] = 'A';
        }

        nextColumn[letterIndex] = (char)(column[letterIndex] + 1);

        // Letters before the incremented one are copied unchanged.
        while (letterIndex-- > 0)
        {
            nextColumn[letterIndex] = column[letterIndex];
        }

        return new string(nextColumn);
    }

    public static string GetR1C1StyleColumnName(int columnNumber)
    {
        if (columnNumber < 1)
        {
            throw new ArgumentOutOfRangeException(
                "columnNumber",
                columnNumber,
                "Must be greater than or equal to 1");
        }

        return columnNumber.ToString();
    }

    public static string GetR1C1StyleRowName(int rowNumber)
    {
        if (rowNumber < 1)
        {
            throw new ArgumentOutOfRangeException(
                "rowNumber",
                rowNumber,
                "Must be greater than or equal to 1");
        }

        return rowNumber.ToString();
    }

    /// <summary>
    /// Uses the same lookup as for columns, over table.Rows for indexes 1 to rowCount. It falls
    /// back to the table's default row height and then to 15 points.
    /// </summary>
    public static ImmutableArray<DimensionSize> GetRowHeightsFromClipboard(
        int rowCount,
        ITable table)
        => [.. Enumerable
            .Range(1, rowCount)
            .Select(index => new DimensionSize(
                table.Rows
                    .FirstOrDefault(c => c.Index == (ulong)index)
                    ?.Width ?? table.DefaultRowHeight ?? s_defaultRowHeight,
                MeasurementUnit.Point))];

    /// <summary>
    /// Null heights get 15 points.
    /// </summary>
    public static ImmutableArray<DimensionSize> GetRowHeights(
        IEnumerable<double?> rowHeights)
        => [.. rowHeights
            .Select(x => new DimensionSize(
                x ?? s_defaultRowHeight,
                MeasurementUnit.Point))];

    public static string GetRowName(int rowNumber, XlReferenceStyle referenceStyle)
    {
        return referenceStyle switch
        {
            XlReferenceStyle.R1C1 => GetR1C1StyleRowName(rowNumber),
            XlReferenceStyle.A1 => GetA1StyleRowName(rowNumber),
            _ => throw new NotSupportedException($"The reference style is not supported: {referenceStyle}")
        };
    }

    /// <summary>
    /// Splits a reference such as =Sheet1!A1:B2 or ='My Sheet'!A1 at the exclamation mark. The
    /// leading = is optional. A quoted sheet name may contain ! but no apostrophe, and its quotes
    /// are dropped. An unquoted name ends at the first !. On failure both outputs are empty and
    /// false is returned.
    /// </summary>
    public static bool TryGetSheetNameAndRange(
        string refersTo,
        out string sheet,
        out string range)
    {
        var match = Regex.Match(refersTo, @"^=?(?:(?:'(?<sheet>[^']+)')|(?<sheet>[^!]+))!(?<range>.+)$");
        if (match.Success)
        {
            sheet = match.Groups["sheet"].Value;
            range = match.Groups["range"].Value;
            return true;
        }

        sheet = string.Empty;
        range = string.Empty;
        return false;
    }

    /// <summary>
    /// Throws ParseRefersToException whenever TryGetSheetNameAndRange rejects the input.
    /// </summary>
    public static (string Sheet, string Range) GetSheetNameAndRange(string refersTo)
    {
        if (TryGetSheetNameAndRange(refersTo, out string sheet, out string range))
        {
            return (sheet, range);
        }

        throw new ParseRefersToException("The address format was invalid");
    }

    /// <summary>
    /// Tries three shapes in turn: a cell or cell range (B3, $A$1:C10), whole columns (A:C) and
    /// whole rows (3:7). Dollar signs are ignored and column letters may be either case. For
    /// $A$1:C10 the result is columns 1 to 3 and rows 1 to 10. Null is returned when no shape fits.
    /// </summary>
    public static Range? ParseA1ReferenceStyle(string rng)
    {
        var match = Regex.Match(rng, @"^(?:[\$]?)(?<sc>[a-zA-Z]+)(?:[\$]?)(?<sr>[0-9]+)(?<endCell>:(?:[\$]?)(?<ec>[a-zA-Z]+)(?:[\$]?)(?<er>[0-9]+))?$");
        if (match.Success)
        {
            int sc = GetColumnIndex(match.Groups["sc"].Value);
            int sr = int.Parse(match.Groups["sr"].Value, CultureInfo.InvariantCulture);

            int ec;
            int er;
            if (match.Groups["endCell"].Success)
            {
                ec = GetColumnIndex(match.Groups["ec"].Value);
                er = int.Parse(match.Groups["er"].Value, CultureInfo.InvariantCulture);
            }
            else
            {
                // A single cell gives spans whose start and end are equal.
                ec = sc;
                er = sr;
            }

            return new(
                new ConstrainedColumnSpan(sc, ec),
                new ConstrainedRowSpan(sr, er));
        }

        match = Regex.Match(rng, @"^(?:[\$]?)(?<sc>[a-zA-Z]+):(?:[\$]?)(?<ec>[a-zA-Z]+)$");
        if (match.Success)
        {
            int sc = GetColumnIndex(match.Groups["sc"].Value);
            int ec = GetColumnIndex(match.Groups["ec"].Value);
            return new(
                new ConstrainedColumnSpan(sc, ec),
                new FullRowSpan());
        }

        match = Regex.Match(rng, @"^(?:[\$]?)(?<sr>[0-9]+):(?:[\$]?)(?<er>[0-9]+)$");
        if (match.Success)
        {
            int sr = int.Parse(match.Groups["sr"].Value, CultureInfo.InvariantCulture);
            int er = int.Parse(match.Groups["er"].Value, CultureInfo.InvariantCulture);
            return new(
                new FullColumnSpan(),
                new ConstrainedRowSpan(sr, er));
        }

        return null;
    }

    /// <summary>
    /// Needs a sheet-qualified A1 reference. Without a sheet part it throws ParseRefersToException.
    /// A range that ParseA1ReferenceStyle rejects throws InvalidOperationException.
    /// </summary>
    public static ExcelAddress Parse(string refersTo, Workbook workbook)
    {
        (string sheet, string rng) = GetSheetNameAndRange(refersTo);

        Range? range = ParseA1ReferenceStyle(rng)
            ?? throw new InvalidOperationException("Could not parse refersTo.");

        var specificRange = new SpecificExcelRange(sheet, range);

        return new(workbook, specificRange);
    }

    /// <summary>
    /// A1 is tried first, so a string valid in both styles is read as A1. Here R5 means column R,
    /// row 5, not the whole of row 5.
    /// </summary>
    public static Range? Parse(string rng)
        => ParseA1ReferenceStyle(rng)
            ?? ParseR1C1ReferenceStyle(rng);

    /// <summary>
    /// Unknown styles give null here rather than throwing, unlike GetColumnName and GetRowName.
    /// </summary>
    public static Range? Parse(string rng, XlReferenceStyle referenceStyle)
        => referenceStyle switch
        {
            XlReferenceStyle.R1C1 => ParseR1C1ReferenceStyle(rng),
            XlReferenceStyle.A1 => ParseA1ReferenceStyle(rng),
            _ => null
        };

    /// <summary>
    /// In the first form any upper-case letter may precede each number, and the first number is the
    /// row. R2C3 gives row 2, column 3, and R2C3:R4C5 gives rows 2 to 4 and columns 3 to 5.
    /// Lower-case letters do not match.
    /// </summary>
    public static Range? ParseR1C1ReferenceStyle(string rng)
    {
        var match = Regex.Match(rng, @"^[A-Z](?<sr>[0-9]+)[A-Z](?<sc>[0-9]+)(?<endCell>:[A-Z](?<er>[0-9]+)[A-Z](?<ec>[0-9]+))?$");
        if (match.Success)
        {
            int sc = int.Parse(match.Groups["sc"].Value, CultureInfo.InvariantCulture);
            int sr = int.Parse(match.Groups["sr"].Value, CultureInfo.InvariantCulture);

            int ec;
            int er;
            if (match.Groups["endCell"].Success)
            {
                ec = int.Parse(match.Groups["ec"].Value, CultureInfo.InvariantCulture);
                er = int.Parse(match.Groups["er"].Value, CultureInfo.InvariantCulture);
            }
            else
            {
                ec = sc;
                er = sr;
            }

            return new(
                new ConstrainedColumnSpan(sc, ec),
                new ConstrainedRowSpan(sr, er));
        }

        // With one letter-number pair any letter but the row letter R takes this form, so "C5"
        // gives column 5 across all rows.
        match = Regex.Match(rng, @"^(?!R)[A-Z](?<sc>[0-9]+)(?<endCell>:[A-Z](?<ec>[0-9]+))?$");
        if (match.Success)
        {
            int sc = int.Parse(match.Groups["sc"].Value, CultureInfo.InvariantCulture);

            int ec = sc;
            if (match.Groups["endCell"].Success)
            {
                ec = int.Parse(match.Groups["ec"].Value, CultureInfo.InvariantCulture);
            }

            return new(
                new ConstrainedColumnSpan(sc, ec),
                new FullRowSpan());
        }

        // This form takes the row letter R, so "R5" gives row 5 across all columns.
        match = Regex.Match(rng, @"^R(?<sr>[0-9]+)(?<endCell>:R(?<er>[0-9]+))?$");
        if (match.Success)
        {
            int sr = int.Parse(match.Groups["sr"].Value, CultureInfo.InvariantCulture);

            int er = sr;
            if (match.Groups["endCell"].Success)
            {
                er = int.Parse(match.Groups["er"].Value, CultureInfo.InvariantCulture);
            }

            return new(
                new FullColumnSpan(),
                new ConstrainedRowSpan(sr, er));
        }

        return null;
    }
}
