using Dratanor.Data.Parsing;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// The baseline alignments of a range's cells, by zero-based column and row of the range.
    /// </summary>
    public interface IBaselineAlignmentResult
    {
        /// <summary>
        /// Null when the cell holds no superscript or subscript character.
        /// </summary>
        IBaselineAlignmentCharacterMap GetBaselineAlignmentsForCell(int column, int row);
    }
}
