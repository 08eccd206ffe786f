/*
 * Runs one Excel read request and returns its result object.
 */
namespace Dratanor.Data.Readers.Excel
{
    public interface IExcelDataReader
    {
        IExcelReadResult Read(IExcelReadRequest request);
    }
}
