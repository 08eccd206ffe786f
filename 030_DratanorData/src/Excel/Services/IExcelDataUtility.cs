/*
 * Works out the worksheet range covered by a block of raw data.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Services
{
    public interface IExcelDataUtility
    {
        RangeDefinition ToRangeDefinition<T>(RawData<T> rawData)
            where T : class;
    }
}
