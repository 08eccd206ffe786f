/*
 * Converts a RangeDefinition into a Range by adding one to each bound, so StartColumn 0 and
 * EndColumn 2 become the column span 1 to 3.
 */
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Range = Dratanor.Data.Primitives.Excel.Range;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Extensions
{
    public static class RangeDefinitionExtensions
    {
        public static Range ToRange(this RangeDefinition rangeDefinition)
        {
            var startColumn = rangeDefinition.StartColumn + 1;
            var startRow = rangeDefinition.StartRow + 1;
            var endColumn = rangeDefinition.EndColumn + 1;
            var endRow = rangeDefinition.EndRow + 1;

            return new Range(new ConstrainedColumnSpan(startColumn, endColumn), new ConstrainedRowSpan(startRow, endRow));
        }
    }
}
