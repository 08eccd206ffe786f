using Dratanor.Excel.Augmentation;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Cuts one whole row or column out of a range definition; the index is a sheet index, counted
    /// from 0 as the definition counts.
    /// </summary>
    public static class RangeDefinitionExtensions
    {
        public static RangeDefinition GetRow(this RangeDefinition self, int row) =>
            new RangeDefinition(self.StartColumn, row, self.EndColumn, row);

        public static RangeDefinition GetColumn(this RangeDefinition self, int column) =>
            new RangeDefinition(column, self.StartRow, column, self.EndRow);
    }
}
