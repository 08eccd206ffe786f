using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Infrastructure;
using Grunt.Office.Augmentation.Excel;
using Range = Grunt.Office.Augmentation.Excel.IRange;

namespace Dratanor.Data.Excel.Readers
{
    /// <summary>
    /// Reads a worksheet range into an immutable table of content cells.
    /// </summary>
    public interface IExcelDataReader
    {
        RawData<ContentCell> Read(Range range, IExcelReadParameters parameters);
    }
}
