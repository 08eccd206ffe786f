using System.Collections.Generic;
using Dratanor.Data.Parsing;
using Dratanor.Excel.Augmentation;
using Dratanor.Office.Augmentation.Types;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Reads superscript and subscript per character. The range's font is asked first, so a range
    /// without either is not read cell by cell, and a cell set wholly in one is not read by
    /// character.
    /// </summary>
    public sealed class ExcelPropertyReader : IExcelPropertyReader
    {
        private static ExcelBaselineAlignment ToBaselineAlignment(IFont font)
        {
            if (font.Superscript == Superscript.Complete) return ExcelBaselineAlignment.Superscript;
            if (font.Subscript == Subscript.Complete) return ExcelBaselineAlignment.Subscript;
            return ExcelBaselineAlignment.Normal;
        }

        private static bool HasNoBaselineShift(IFont font) =>
            font.Superscript == Superscript.None && font.Subscript == Subscript.None;

        public IBaselineAlignmentResult ReadBaselineAlignmentIndices(IRange range)
        {
            var cells = new Dictionary<(int Column, int Row), IBaselineAlignmentCharacterMap>();
            if (HasNoBaselineShift(range.Font))
                return new BaselineAlignmentResult(cells);

            int columns = range.Columns.Count;
            int rows = range.Rows.Count;
            for (int c = 0; c < columns; c++)
            for (int r = 0; r < rows; r++)
            {
                IRange cellRange = range.GetCell(c, r).Range;
                IFont font = cellRange.Font;
                if (HasNoBaselineShift(font))
                    continue;

                if (font.Superscript != Superscript.Partial && font.Subscript != Subscript.Partial)
                {
                    ExcelBaselineAlignment whole = ToBaselineAlignment(font);
                    cells[(c, r)] = new BaselineAlignmentCharacterMap(_ => whole);
                    continue;
                }

                int length = cellRange.Characters().Count;
                var alignments = new ExcelBaselineAlignment[length];
                for (int i = 0; i < length; i++)
                    alignments[i] = ToBaselineAlignment(cellRange.Characters(i, 1).Font);

                cells[(c, r)] = new BaselineAlignmentCharacterMap(i => i < alignments.Length ? alignments[i] : null);
            }

            return new BaselineAlignmentResult(cells);
        }
    }
}
