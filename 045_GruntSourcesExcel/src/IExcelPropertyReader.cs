using Dratanor.Excel.Augmentation;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Reads cell properties that the values alone do not carry.
    /// </summary>
    public interface IExcelPropertyReader
    {
        /// <summary>
        /// Finds the characters of each cell that are set as superscript or subscript.
        /// </summary>
        IBaselineAlignmentResult ReadBaselineAlignmentIndices(IRange range);
    }
}
