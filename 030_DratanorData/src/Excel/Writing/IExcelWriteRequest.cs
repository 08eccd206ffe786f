/*
 * Carries the raw content cells that a data writer writes.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.Excel.Writing
{
    public interface IExcelWriteRequest
    {
        IRawData<ContentCell> Data { get; }
    }
}
