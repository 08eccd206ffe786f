/*
 * Writes a request's raw data into a range and reports the outcome.
 */
using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Writing
{
    public interface IExcelDataWriter
    {
        IExcelWriteResult Write(IRange range, IExcelWriteRequest request);
    }
}
