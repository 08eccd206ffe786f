/*
 * Hands out a pooled Excel application as a disposable handle.
 */
namespace Dratanor.Data.Readers.Excel
{
    public interface IExcelApplicationPool
    {
        IPooledExcelApplication GetAvailableInstance();
    }
}
