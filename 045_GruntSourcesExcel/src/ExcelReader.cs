using System.Collections.Immutable;
using System.Linq;
using Dratanor.Excel.Augmentation;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Reads through the range itself. A visibility entry is true when the whole sheet column or
    /// row is not hidden, one entry per column or row of the range, in order.
    /// </summary>
    public sealed class ExcelReader : IExcelReader
    {
        public CellValueCollection ReadValues(IRange range) => range.Values;

        public ImmutableArray<bool> GetColumnVisibility(IRange range) =>
            range.EntireColumns.Select(column => !column.Hidden).ToImmutableArray();

        public ImmutableArray<bool> GetRowVisibility(IRange range) =>
            range.EntireRows.Select(row => !row.Hidden).ToImmutableArray();
    }
}
