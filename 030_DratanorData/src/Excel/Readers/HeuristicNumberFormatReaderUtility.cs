/*
 * Samples number formats straight from a worksheet. Two methods walk along a column or row until
 * one format repeats enough times, and return that format. The other two read the formats of a
 * one-column or one-row range. They read the first cells one by one, then ask for one format
 * across the rest and read each cell only if that format is null.
 */
using System;
using Dratanor.Library.Extensions;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Readers
{
    /// <summary>
    /// Helpers that sample cell number formats through the worksheet.
    /// </summary>
    public static class HeuristicNumberFormatReaderUtility
    {
        /// <summary>
        /// This walks down columnIndex from startRowIndex and stops once the current format has
        /// been seen repeatCount times in a row or maxRows cells have been read. For example, with
        /// formats A, B, B, B and a repeat count of 3 it returns B after four cells.
        /// </summary>
        public static string GetRepeatingColumnNumberFormat(IRange range, int columnIndex, int startRowIndex, int repeatCount, int maxRows)
        {
            if (repeatCount <= 0)
                throw new InvalidOperationException("Require at least 1 repetion");

            var worksheet = range.Worksheet;

            var currentRow = startRowIndex;
            // Starting at -1 makes the loop always read at least one cell while maxRows is
            // positive. With maxRows of 0 the method returns null.
            var rowCount = -1;
            var i = 0;
            string numberFormat = null;
            while (rowCount < repeatCount && i < maxRows)
            {
                var cell = worksheet.GetCell(columnIndex, currentRow);
                {
                    var cellNumberFormat = cell.NumberFormat;
                    if (cellNumberFormat != numberFormat)
                    {
                        numberFormat = cellNumberFormat;
                        rowCount = 1;
                    }
                    else rowCount++;

                    currentRow++;
                    i++;
                }
            }

            // If the limit is reached first, the format of the last cell read is returned even
            // though it never repeated enough.
            return numberFormat;
        }

        /// <summary>
        /// This is the row-wise twin of GetRepeatingColumnNumberFormat. It walks right along
        /// rowIndex from startColumnIndex.
        /// </summary>
        public static string GetRepeatingRowNumberFormat(IRange range, int rowIndex, int startColumnIndex, int repeatCount, int maxColumns)
        {
            if (repeatCount <= 0)
                throw new InvalidOperationException("Require at least 1 repetion");

            var worksheet = range.Worksheet;

            var currentColumn = startColumnIndex;
            var columnCount = -1;
            var i = 0;
            string numberFormat = null;
            while (columnCount < repeatCount && i < maxColumns)
            {
                var cell = worksheet.GetCell(currentColumn, rowIndex);
                {
                    var cellNumberFormat = cell.NumberFormat;
                    if (cellNumberFormat != numberFormat)
                    {
                        numberFormat = cellNumberFormat;
                        columnCount = 1;
                    }
                    else columnCount++;

                    currentColumn++;
                    i++;
                }
            }

            return numberFormat;
        }

        /// <summary>
        /// This returns one format per row of a single-column range. For a 5-row column and an
        /// offsetHint of 1, slot 0 comes from the first cell, and slots 1 to 4 come from the range
        /// covering the remaining rows.
        /// </summary>
        public static string[] ReadColumnNumberFormat(IWorksheet worksheet, RangeDefinition rangeDefinition, int offsetHint)
        {
            if (rangeDefinition.ColumnCount > 1)
                throw new InvalidOperationException("Can only read single column number formats");

            offsetHint = Math.Max(offsetHint, 0);
            var numberFormats = new string[rangeDefinition.RowCount];
            var column = rangeDefinition.StartColumn;
            // Fill stops at the array length, so a hint larger than the row count cannot write
            // past the end.
            Fill(numberFormats, 0, offsetHint);

            var hintedRangeDefinition = new RangeDefinition(column, rangeDefinition.StartRow + offsetHint, column, rangeDefinition.EndRow);
            string hintedNumberFormat = null;
            var hintedRange = worksheet.GetRange(hintedRangeDefinition);
            hintedNumberFormat = hintedRange.NumberFormat;

            // A non-null format for the whole hinted range is copied to every remaining slot.
            // Otherwise each remaining cell is read on its own.
            if (hintedNumberFormat != null)
            {
                Array.Fill(numberFormats, hintedNumberFormat, offsetHint, rangeDefinition.RowCount - offsetHint);
            }
            else
            {
                Fill(numberFormats, offsetHint, rangeDefinition.RowCount - offsetHint);
            }
            return numberFormats;

            void Fill(string[] numberFormats, int startIndex, int length)
            {
                var endIndex = startIndex + length;

                for (int i = startIndex; i < endIndex && i < numberFormats.Length; i++)
                {
                    var cell = worksheet.GetCell(column, rangeDefinition.StartRow + i);
                    {
                        numberFormats[i] = cell.NumberFormat;
                    }
                }
            }
        }

        /// <summary>
        /// This is the single-row counterpart of ReadColumnNumberFormat. The first offsetHint
        /// columns are read one by one and the rest use the hinted range's format.
        /// </summary>
        public static string[] ReadRowNumberFormat(IWorksheet worksheet, RangeDefinition rangeDefinition, int offsetHint)
        {
            if (rangeDefinition.RowCount > 1)
                throw new InvalidOperationException("Can only read single row number formats");

            offsetHint = Math.Max(offsetHint, 0);
            var numberFormats = new string[rangeDefinition.ColumnCount];
            var row = rangeDefinition.StartRow;
            Fill(numberFormats, 0, offsetHint);

            var hintedRangeDefinition = new RangeDefinition(rangeDefinition.StartColumn + offsetHint, row, rangeDefinition.EndColumn, row);
            string hintedNumberFormat = null;
            var hintedRange = worksheet.GetRange(hintedRangeDefinition);
            hintedNumberFormat = hintedRange.NumberFormat;

            if (hintedNumberFormat != null)
            {
                Array.Fill(numberFormats, hintedNumberFormat, offsetHint, rangeDefinition.ColumnCount - offsetHint);
            }
            else
            {
                Fill(numberFormats, offsetHint, rangeDefinition.ColumnCount - offsetHint);
            }
            return numberFormats;

            void Fill(string[] numberFormats, int startIndex, int length)
            {
                var endIndex = startIndex + length;

                for (int i = startIndex; i < endIndex && i < numberFormats.Length; i++)
                {
                    var cell = worksheet.GetCell(rangeDefinition.StartColumn + i, row);
                    {
                        numberFormats[i] = cell.NumberFormat;
                    }
                }
            }
        }
    }
}
