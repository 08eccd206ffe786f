using System;
using Dratanor.Data.Helpers;

namespace Dratanor.Data.Primitives.Excel;

/// <summary>
/// Contains extension methods for the <see cref="Range" /> struct.
/// </summary>
public static class RangeExtensions
{
    /// <summary>
    /// Offsets the range and returns the new instance.
    /// </summary>
    /// <param name="range">The original range.</param>
    /// <param name="columnOffset">The integer column offset.</param>
    /// <param name="rowOffset">The integer row offset.</param>
    /// <returns>
    /// Returns a new instance of the <see cref="Range" /> struct which is offset by the specified integers.
    /// </returns>
    public static Range Offset(this Range range, int columnOffset, int rowOffset)
    {
        // Only constrained spans move. A full span is kept as it is, so a whole-row or
        // whole-column range stays whole after an offset.
        var columns = range.Columns;

        if (columns is ConstrainedColumnSpan)
        {
            // Both ends shift by the same amount, so the count is kept: columns 2..4 offset by 3
            // become 5..7. No bound check is made here on the shifted values.
            int start = range.Columns.Start + columnOffset;
            int end = range.Columns.End + columnOffset;

            columns = new ConstrainedColumnSpan(start, end);
        }

        var rows = range.Rows;

        if (rows is ConstrainedRowSpan)
        {
            int start = range.Rows.Start + rowOffset;
            int end = range.Rows.End + rowOffset;

            rows = new ConstrainedRowSpan(start, end);
        }

        return new Range(columns, rows);
    }

    /// <summary>
    /// Gets the reference string of the specified column and row spans.
    /// </summary>
    /// <param name="columns">The column span.</param>
    /// <param name="rows">The row span.</param>
    /// <param name="referenceStyle">The reference style to use.</param>
    /// <returns>Returns the reference string.</returns>
    public static string ToReferenceString(IColumnDimensionSpan columns, IRowDimensionSpan rows,
                                           XlReferenceStyle referenceStyle)
    {
        // Full columns mean whole rows: rows 3..5 give "3:5" in A1 style and "R3:R5" in R1C1
        // style. Row numbers are written with ToString, not GetRowName. This case is checked
        // first, so when both spans are full this form is returned.
        if (columns is FullSpan)
        {
            string start = rows.Start.ToString();
            string end = rows.End.ToString();

            return referenceStyle switch
            {
                XlReferenceStyle.R1C1 => $"R{start}:R{end}",
                _ => $"{start}:{end}"
            };
        }

        if (rows is FullSpan)
        {
            // These are whole columns. The column text comes from GetColumnName for the chosen
            // style, and R1C1 style adds the C prefix.
            string start = ExcelHelper.GetColumnName(columns.Start, referenceStyle);
            string end = ExcelHelper.GetColumnName(columns.End, referenceStyle);

            return referenceStyle switch
            {
                XlReferenceStyle.R1C1 => $"C{start}:C{end}",
                _ => $"{start}:{end}"
            };
        }

        if (columns is ConstrainedColumnSpan cs && rows is ConstrainedRowSpan rs)
        {
            string cstart = ExcelHelper.GetColumnName(cs.Start, referenceStyle);
            string cend = ExcelHelper.GetColumnName(cs.End, referenceStyle);

            string rstart = ExcelHelper.GetRowName(rs.Start, referenceStyle);
            string rend = ExcelHelper.GetRowName(rs.End, referenceStyle);

            // One column and one row make a single cell, which is written without a colon.
            if (cs.Count == 1 && rs.Count == 1)
            {
                return referenceStyle switch
                {
                    XlReferenceStyle.R1C1 => $"R{rstart}C{cstart}",
                    _ => $"{cstart}{rstart}"
                };
            }

            return referenceStyle switch
            {
                XlReferenceStyle.R1C1 => $"R{rstart}C{cstart}:R{rend}C{cend}",
                _ => $"{cstart}{rstart}:{cend}{rend}"
            };
        }

        // Any other pairing of span types has no reference form.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Gets the reference string of the range.
    /// </summary>
    /// <param name="range">The range.</param>
    /// <param name="referenceStyle">The reference style to use.</param>
    /// <returns>Returns the reference string.</returns>
    public static string ToReferenceString(this Range range, XlReferenceStyle referenceStyle)
    {
        return ToReferenceString(range.Columns, range.Rows, referenceStyle);
    }

    /// <summary>
    /// The spans count from 1 and the definition from 0, so columns 3 to 5 become 2 to 4.
    /// </summary>
    public static Dratanor.Excel.Augmentation.RangeDefinition ToRangeDefinition(this Range range) =>
        new(range.Columns.Start - 1, range.Rows.Start - 1, range.Columns.End - 1, range.Rows.End - 1);
}
