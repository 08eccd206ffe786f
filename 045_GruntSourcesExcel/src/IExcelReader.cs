using System.Collections.Immutable;
using Dratanor.Excel.Augmentation;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Reads the values of a range in one call, and which of its columns and rows are shown.
    /// </summary>
    public interface IExcelReader
    {
        CellValueCollection ReadValues(IRange range);

        ImmutableArray<bool> GetColumnVisibility(IRange range);

        ImmutableArray<bool> GetRowVisibility(IRange range);
    }
}
