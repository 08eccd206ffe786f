/*
 * Reads a worksheet range into an immutable grid of content cells, guided by the read parameters.
 */
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Infrastructure;
using Dratanor.Excel.Augmentation;
using Range = Dratanor.Excel.Augmentation.IRange;

namespace Dratanor.Data.Excel.Readers
{
    public interface IExcelDataReader
    {
        RawData<ContentCell> Read(Range range, IExcelReadParameters parameters);
    }
}
