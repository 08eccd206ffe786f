/*
 * Turns a workbook range into a reading target. A named range becomes a NamedRange. Any other
 * range becomes a SpecificExcelRange built from its worksheet name and its bounds, which pass
 * through RangeDefinition and ToRange.
 */
using Dratanor.Data.Readers.Excel;
using Dratanor.Excel.Augmentation;
using Range = Dratanor.Excel.Augmentation.IRange;

namespace Dratanor.Data.Excel.Extensions
{
    public static class RangeExtensions
    {
        public static IExcelRange ToExcelRange(this Range range)
        {
            if (range.Name != null)
                return new NamedRange(range.Name.Name);
            else
                return ParseSpecificRange(range);
        }

        private static SpecificExcelRange ParseSpecificRange(Range range)
        {
            var worksheetName = range.Worksheet.Name;
            var dataRange = range.ToRangeDefinition().ToRange();

            return new SpecificExcelRange(worksheetName, dataRange);
        }
    }
}
