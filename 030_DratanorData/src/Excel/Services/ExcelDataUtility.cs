/*
 * Converts raw data into a range definition anchored at column 0 and row 0 that spans all of its
 * columns and rows.
 */
using Dratanor.Data.Readers.Excel;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Services
{
    public sealed class ExcelDataUtility : IExcelDataUtility
    {
        #region IExcelDataUtility Members

        public RangeDefinition ToRangeDefinition<T>(RawData<T> rawData) where T : class
        {
            int columnIndex = 0;
            int rowIndex = 0;
            // The offsets are last indices: 4 columns and 3 rows give 3 and 2; empty data gives
            // -1.
            int finalColumnOffset = rawData.Columns.Length - 1;
            int finalRowOffset = rawData.Rows.Length - 1;

            return new RangeDefinition(columnIndex, rowIndex, finalColumnOffset, finalRowOffset);
        }

        #endregion
    }
}
